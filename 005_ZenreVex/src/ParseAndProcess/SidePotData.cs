using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One layer of the pot at an all-in showdown: its size, the players who can win it and the
    /// board that was known when the last of them went all-in.
    /// </summary>
    public class SidePotData
    {
        public double PotSize { get; set; }
        public List<string> Pretenders { get; set; }

        /// <summary>
        /// Two characters a card; null when every contender was all-in preflop.
        /// </summary>
        public string Board { get; set; }

        public List<Card> BoardCards { get; set; }
    }
}
