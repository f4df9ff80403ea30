/*
 * Builds a PlayerDynamicDisplayData snapshot for one player in a hand. It combines the nickname
 * tagged with the room, the current street and the matched display filter ids. It adds preflop
 * action flags, heads-up-on-flop, and effective stack in big blinds and in M, both overall and
 * among VPIP players. It also records the players left and whether the hero has folded.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Hud
{
    public class PlayerDynamicDisplayDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitedDisplayFilters)
        {
            // A null filter list becomes an empty set. Each stack ratio uses ?. so a null quotient
            // leaves the field null instead of being rounded. IsHeroFolded is true when the hand
            // has no hero, and GetHero is called only when HasHero holds.
            var playersDynamicData = new PlayerDynamicDisplayData
            {
                Player = player.Nickname.ToNicknameRoom(hand.Room),

                CurrentStreet = hand.LastStreet,
                HitedDisplayFiltersIds = hitedDisplayFilters != null ? hitedDisplayFilters.ToHashSet() : new HashSet<int>(),
                IsFolded = player.IsFolded,

                OpenRaisedPreflop = player.OpenRaisedPreflop,
                Called3betPreflop = player.Called3betPreflop,
                CalledOpenRaisePreflop = player.CalledOpenRaisePreflop,
                Did3betPreflop = player.Did3betPreflop,

                IsHeadsUpOnFlop = player.WasHuOnFlop,

                EffStackOnFirstActionInBB = (player.EffStackOnFirstAction / hand.BBAmount)?.RoundDeviation(),
                EffStackOnFirstActionInM = (player.EffStackOnFirstAction / hand.M)?.RoundDeviation(),

                EffStackOnFirstActionAmongVpipedInBB = (player.EffStackAmongVpipedOnFirstAction / hand.BBAmount)?.RoundDeviation(),
                EffStackOnFirstActionAmongVpipedInM = (player.EffStackAmongVpipedOnFirstAction / hand.M)?.RoundDeviation(),

                PlayersLeftCount = hand.PlayersLeftCount,

                IsHeroFolded = !hand.HasHero || hand.GetHero().IsFolded
            };

            return playersDynamicData;
        }
    }
}
