using System;
using System.Collections.Generic;
using System.Linq;

namespace CalsaLiaLive.LiveActions
{
    /// <summary>
    /// A live hand as its start plus the events that followed, in the order they happened.
    /// </summary>
    public class LiveHandActions
    {
        public StartHandLive StartHandLive;
        public List<ILiveAction> Actions = new List<ILiveAction>();

        public bool IsOmaha => StartHandLive?.IsOmaha == true;

        /// <summary>
        /// Throws InvalidOperationException when the events don't fit the start of the hand: a
        /// seat nobody sits on, streets dealt out of order or twice, or a board of the wrong
        /// length.
        /// </summary>
        public void Verify()
        {
            if (StartHandLive == null)
                throw new InvalidOperationException("StartHandLive is not set");
            if (StartHandLive.Seats == null || StartHandLive.Seats.Count == 0)
                throw new InvalidOperationException($"No seats in hand #{StartHandLive.GameNumber}");
            if (StartHandLive.Seats.Select(x => x.SeatNmb).Distinct().Count() != StartHandLive.Seats.Count)
                throw new InvalidOperationException($"Several players on one seat in hand #{StartHandLive.GameNumber}");
            if (Actions == null)
                throw new InvalidOperationException($"Actions are not set in hand #{StartHandLive.GameNumber}");

            Street lastStreet = Street.Preflop;
            foreach (ILiveAction action in Actions)
            {
                if (action == null)
                    throw new InvalidOperationException($"Null action in hand #{StartHandLive.GameNumber}");

                if (action is DealLive deal)
                {
                    if (deal.Street != lastStreet + 1)
                        throw new InvalidOperationException($"Deal of {deal.Street} after {lastStreet} in hand #{StartHandLive.GameNumber}");
                    // Two characters per card: 3 cards on the flop, 4 by the turn, 5 by the river.
                    if (deal.Board == null || deal.Board.Length != ((int)deal.Street + 1) * 2)
                        throw new InvalidOperationException($"Invalid board \"{deal.Board}\" for {deal.Street} in hand #{StartHandLive.GameNumber}");
                    lastStreet = deal.Street;
                }
                else if (action is ActionLive actionLive)
                {
                    CheckSeat(actionLive.SeatNmb);
                }
                else if (action is ShowedCardsLive showedCards)
                {
                    CheckSeat(showedCards.SeatNmb);
                }
                else if (action is SummaryLive summary)
                {
                    foreach (SummaryPlayerInfoLive player in summary.SummaryPlayerInfos)
                        CheckSeat(player.SeatNmb);
                }
            }
        }

        private void CheckSeat(int seatNmb)
        {
            if (StartHandLive.FindSeat(seatNmb) == null)
                throw new InvalidOperationException($"Player on seat {seatNmb} not found in hand #{StartHandLive.GameNumber}");
        }
    }
}
