/*
 * Keeps an in-memory cache of auto-imported hands that include the hero, keyed by game number and
 * filled through the HandAutoImported event. Queries by nickname and room or by alias return
 * cached hands in which a matching player voluntarily put money in, newest game number first.
 * Every read and write of the dictionary is done under a lock on the dictionary itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public class LastHandsProvider : ILastHandsProvider
    {
        /// <summary>
        /// Each game number is stored once; later copies of the same hand are ignored by AddHand.
        /// </summary>
        public Dictionary<long, LastHandProxy> LastHands = new Dictionary<long, LastHandProxy>();

        /// <summary>
        /// Keeps every auto-imported hand of the hero's tables.
        /// </summary>
        public LastHandsProvider()
        {
            // Hands published before this instance subscribes are never cached.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(AddHand);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Hand> GetLastHands(PlayerAliasKey playerAliasKey, int limit = int.MaxValue)
        {
            // A key that is not an alias is looked up by its single player; otherwise the alias id
            // decides.
            if (!playerAliasKey.IsAlias)
                return GetLastHands(playerAliasKey.SinglePlayer, limit);
            return GetLastHands(playerAliasKey.AliasId, limit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Hand> GetLastHands(int aliasId, int limit = int.MaxValue)
        {
            // An alias id with no entity returns an empty sequence instead of throwing.
            var alias = aliasId.GetEntity<PlayerAlias>();
            if (alias == null)
            {
                return Enumerable.Empty<Hand>();
            }

            lock (LastHands)
            {
                // A hand matches when any player of the alias has the hand's room and is in its
                // VPIP set. ToList builds the result while the lock is held, so callers never
                // enumerate the live dictionary. Negating GameNumber sorts descending: games 10
                // and 12 come back as 12, 10.
                return LastHands.Values.Where(x => alias.Players.Any(y =>
                        {
                            return y.Room == x.Hand.Room &&
                                   x.VpipedPlayers.Contains(y.Nickname);
                        })).Select(x => x.Hand)
                    .ToList().SortBy(x => -x.GameNumber)
                    .Take(limit);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Hand> GetLastHands(NicknameRoom player, int limit = int.MaxValue)
        {
            lock (LastHands)
            {
                return LastHands.Values.Where(x => x.Hand.Room == player.Room && x.VpipedPlayers.Contains(player.Nickname))
                    .Select(x => x.Hand).ToList().SortBy(x => -x.GameNumber).Take(limit);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Hand> GetLastHandsKnownCards(PlayerAliasKey playerAliasKey, int limit = int.MaxValue)
        {
            // The inner query runs without a limit, so limit counts only hands whose cards for
            // this player are known.
            return GetLastHands(playerAliasKey)
                .Where(x => x.FindPlayer(playerAliasKey).IsCardsKnown).Take(limit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Hand> GetLastHandsKnownCards(NicknameRoom player, int limit = int.MaxValue)
        {
            lock (LastHands)
            {
                return GetLastHands(player).Where(x => x.FindPlayer(player.Nickname).IsCardsKnown)
                    .Take(limit);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddHand(Hand hand)
        {
            void Code()
            {
                // Hands arriving while the auto-import worker is stopped, or without the hero, are
                // not cached.
                if (hand == null || !AutoImportWorker.IsStarted)
                    return;
                if (!hand.HasHero)
                    return;
                lock (LastHands)
                {
                    // Checked under the same lock as Add, so two copies of one game cannot both
                    // pass.
                    if (LastHands.ContainsKey(hand.GameNumber))
                        return;
                    LastHands.Add(hand.GameNumber, new LastHandProxy
                    {
                        Hand = hand,
                        VpipedPlayers = hand.Players.Where(x => x.DidVpip).Select(x => x.Nickname).ToHashSet()
                    });
                }
            }
            Code();
        }
    }

    public class LastHandProxy
    {
        public Hand Hand;

        /// <summary>
        /// Built with the default string comparer, so nickname lookups are case-sensitive.
        /// </summary>
        public HashSet<string> VpipedPlayers;
    }
}
