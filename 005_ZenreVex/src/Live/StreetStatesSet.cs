/*
 * Keeps an ordered list of StreetState entries, one for each street of a hand. HandleDeal appends
 * a new street and HandleAction adds an action to the newest street, so a deal must arrive before
 * any action. FromHand builds the list from a parsed Hand, and CompareOrThrow checks two sets
 * street by street. StreetActionsSets is a field with no initializer, so it must be assigned
 * before any method uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using CalsaLiaLive;

namespace ZenreVex.Live
{
    public class StreetStatesSet
    {
        public List<StreetState> StreetActionsSets;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreetState GetLastStreetState()
        {                                      
            // An empty list throws InvalidOperationException here instead of an index error.
            if (this.StreetActionsSets.Count <= 0)
                throw new InvalidOperationException("StreetData is empty");

            return StreetActionsSets[StreetActionsSets.Count - 1];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDeal(DealLive dealLive)
        {
            var streetState = new StreetState()
            {
                Street = dealLive.Street.ToStreets()
            };

            this.StreetActionsSets.Add(streetState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleAction(ActionLive actionLive)
        {
            // With no street dealt yet, LINQ Last throws InvalidOperationException, which lacks
            // the message that GetLastStreetState gives.
            StreetActionsSets.Last().AddAction(actionLive);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StreetStatesSet FromHand(Hand hand, HandStateLive handStateLive)
        {
            // Each StreetData maps, in order, through StreetState.FromStreetData with the same
            // handStateLive.
            return new StreetStatesSet() { StreetActionsSets = hand.StreetDatas.ToList(x => StreetState.FromStreetData(x, handStateLive)) };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompareOrThrow(StreetStatesSet other)
        {
            // The counts are checked first, so indexing into other's list below stays in range.
            if (other.StreetActionsSets.Count != this.StreetActionsSets.Count)
                throw new InvalidHandDataException($"Failed to comapre {nameof(StreetStatesSet)}: Count", null);

            // Streets are compared pairwise by index, and the first mismatch throws from that
            // street's own CompareOrThrow.
            for (int seatNmb = 0; seatNmb < this.StreetActionsSets.Count; seatNmb++)
                this.StreetActionsSets[seatNmb].CompareOrThrow(other.StreetActionsSets[seatNmb]);
        }
    }
}
