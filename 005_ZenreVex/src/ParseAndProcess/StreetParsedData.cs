using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street as read from a hand history: the board so far and the actions in order.
    /// </summary>
    public class StreetParsedData
    {
        public StreetParsedData()
        {
        }

        public StreetParsedData(Streets street, string board, List<ActionParsedData> actions)
        {
            Street = street;
            Board = board;
            Actions = actions ?? new List<ActionParsedData>();
        }

        public Streets Street { get; set; }

        /// <summary>
        /// Every board card dealt up to this street, two characters a card, e.g. "AhKd7c2s".
        /// </summary>
        public string Board { get; set; }

        public List<ActionParsedData> Actions { get; set; } = new List<ActionParsedData>();

        public void AddAction(ActionParsedData action)
        {
            action.Street = Street;
            Actions.Add(action);
        }
    }
}
