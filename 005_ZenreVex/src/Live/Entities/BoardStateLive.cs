using System.Collections.Generic;
using CalsaLiaLive;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// Board of a live hand as the deals have shown it so far. Board stays null until the flop.
    /// </summary>
    public class BoardStateLive
    {
        public Board Board;

        /// <summary>
        /// A deal carries every board card up to its street, so it replaces the board.
        /// </summary>
        public void HandleDeal(DealLive deal)
        {
            Board = new Board(deal.Board);
        }

        public List<Card> GetBoardCards(Streets street)
        {
            return Board?.GetBoardCards(street);
        }

        public List<Card> GetStreetCards(Streets street)
        {
            return Board?.GetStreetCards(street);
        }

        public void CompareOrThrow(BoardStateLive other)
        {
            if (Board?.Cards != other.Board?.Cards)
                throw new InvalidHandLiveDataException($"Comparing two states has failed: Board [{Board}] vs. [{other.Board}]");
        }

        public override string ToString()
        {
            return $"[{Board}]";
        }
    }
}
