/*
 * Turns parsed hands into replayer hand-list items: each item takes the hand's final pot and
 * showdown flag, and, when the named hero is found, the hero's VPIP flag and, only after a VPIP,
 * the hero's winnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer.Helpers
{
    public class ReplayerHandListItemHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<ReplayerHandListItem> Convert(
            IEnumerable<Hand> hands,
            string heroname)
        {
            // Select is lazy, so each hand is converted only when the result is enumerated, and
            // again on every further enumeration.
            return hands.Select(x => Convert(x, heroname));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReplayerHandListItem Convert(
            Hand hand,
            string heroname)
        {
            var headerHand = new ReplayerHandListItem()
            {
                Hand = hand,
                FinalPot = hand.FinalPotSize,
                HasShowdown = hand.HasShowDown
            };

            PlayerInHand player = hand.FindPlayer(heroname);

            // If the hero is not in this hand, both hero fields keep their defaults.
            if (player != null)
            {
                headerHand.HeroDidVpip = player.DidVpip;

                // Winnings are copied only when the hero put money in voluntarily; otherwise
                // HeroAmountWon keeps its default even if the hero won.
                if (player.DidVpip)
                {
                    headerHand.HeroAmountWon = player.AmountWonInHand;
                }
            }

            return headerHand;
        }
    }
}
