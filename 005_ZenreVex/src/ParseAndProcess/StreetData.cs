using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street of a hand: its board and the actions made on it. The pot and count fields are
    /// filled by Hand.Process.
    /// </summary>
    public class StreetData
    {
        public StreetData()
        {
        }

        public StreetData(StreetParsedData parsedData)
        {
            Street = parsedData.Street;
            Actions = parsedData.Actions.ToList(x => new ActionInHand(x));
            if (!string.IsNullOrEmpty(parsedData.Board))
            {
                // The parsed board holds every card dealt so far, two characters a card. The
                // flop brings three new cards; the turn and the river bring one each.
                BoardCards = parsedData.Board.ReadCards();
                StreetBoardCards = Street == Streets.Flop
                    ? BoardCards.Take(3).ToList()
                    : BoardCards.Skip(BoardCards.Count - 1).ToList();
                if (Street != Streets.Flop)
                    BoardStreetCard = BoardCards.LastOrDefault();
            }
        }

        public Streets Street { get; set; }

        public List<ActionInHand> Actions { get; set; } = new List<ActionInHand>();

        /// <summary>
        /// Every board card dealt up to and including this street.
        /// </summary>
        public List<Card> BoardCards { get; set; }

        /// <summary>
        /// The cards dealt on this street only.
        /// </summary>
        public List<Card> StreetBoardCards { get; set; }

        /// <summary>
        /// The single card of the turn or the river.
        /// </summary>
        public Card BoardStreetCard { get; set; }

        public double InitialPot { get; set; }
        public double InitialPotInBB { get; set; }
        public Dictionary<string, double> InitialStacksizes { get; set; } = new Dictionary<string, double>();

        public int ActivePlayersCount { get; set; }
        public int PlayersInAllinCount { get; set; }
        public bool ContainsAllinAction { get; set; }
        public bool ActionCapped { get; set; }
        public ActionTypes LastActionType { get; set; }

        /// <summary>
        /// Nicknames of the players who acted on this street, each once, in order of first action.
        /// </summary>
        public IEnumerable<string> GetPlayersOnStreet()
        {
            return Actions.Select(x => x.Nickname).Distinct();
        }
    }
}
