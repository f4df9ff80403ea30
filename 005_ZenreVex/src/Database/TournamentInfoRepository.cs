/*
 * Keeps one TournamentInfo per tournament id in a dictionary that is saved as a single blob, and
 * builds each entry from imported hands and tournament summaries. Both import methods call
 * WaitUntilLoaded and then do their read-modify-write under _savingLock, so a hand and a summary
 * for the same tournament cannot interleave. Hands supply game fields and, once, an initial stack
 * and a player count. Summaries overwrite buy-in, rake, player count and currency, and hand the
 * previous money values back to the caller. A StatisticsCleared event clears the store and saves
 * it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using Gurock.SmartInspect;
using LogSessions = ZenreVex.Common.LogSessions;

namespace ZenreVex.Database
{
    public class TournamentInfoRepository : EntitiesToSingleBlob<TournamentInfo, long>
    {
        /// <summary>
        /// Shared by ImportHand and ImportTournamentSummary so that the Get, modify and store steps
        /// for an entry run as one unit.
        /// </summary>
        private readonly object _savingLock = new object();

        /// <summary>
        /// Stored in the large object registered under "tournament_infos"; cleared together with
        /// the statistics.
        /// </summary>
        public TournamentInfoRepository()
        {
            EntityKey = "tournament_infos";
            Entities = new System.Collections.Generic.Dictionary<long, TournamentInfo>();

            // The handler ignores the event payload and calls ClearAndSave.
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(WaitForLoading);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportHand(Hand hand)
        {
            // Cash-game hands leave the repository untouched.
            if (!hand.IsTourney)
            {
                return;
            }

            WaitUntilLoaded();

            lock (_savingLock)
            {
                // Get returns null when no entry exists for the id yet.
                var tournamentInfo = Get(hand.TournamentInfo.TournamentId);
                if (tournamentInfo == null)
                {
                    // BuyIn is stored with the rake included, the same meaning as the summary's
                    // BuyInWithRake. For example, a 10 buy-in with a 1 rake is stored as BuyIn 11
                    // and Rake 1.
                    tournamentInfo = new TournamentInfo
                    {
                        Id = hand.TournamentInfo.TournamentId,
                        BuyIn = hand.TournamentInfo.BuyIn + hand.TournamentInfo.Rake,
                        Rake = hand.TournamentInfo.Rake,
                        SpeedType = hand.TournamentInfo.SpeedType,
                        TableSize = hand.TableSize,
                        Room = hand.Room,
                        Currency = hand.TournamentInfo.Currency,
                        HasBounty = hand.TournamentInfo.HasBounty,
                        IsDoubleOrNothing = hand.TournamentInfo.IsDoubleOrNothing,
                        IsOmaha = hand.IsOmaha,
                        IsLimit = hand.IsLimit,
                        UniqueTournamentName = hand.TournamentInfo.UniqueTournamentName
                    };
                }
                else
                {
                    // The latest hand's game fields replace the stored ones, while BuyIn, Rake,
                    // Room and Currency keep their first values or the values a summary set.
                    tournamentInfo.TableSize = hand.TableSize;
                    tournamentInfo.SpeedType = hand.TournamentInfo.SpeedType;
                    tournamentInfo.HasBounty = hand.TournamentInfo.HasBounty;
                    tournamentInfo.IsDoubleOrNothing = hand.TournamentInfo.IsDoubleOrNothing;
                    tournamentInfo.IsOmaha = hand.IsOmaha;
                    tournamentInfo.IsLimit = hand.IsLimit;

                    // A name is taken only while no name id is set, so a name that is already
                    // stored stays.
                    if (tournamentInfo.UniqueTournamentNameId == 0)
                    {
                        tournamentInfo.UniqueTournamentName = hand.TournamentInfo.UniqueTournamentName;
                    }
                }

                // This runs once per tournament, and only for hands whose stacks all pass the
                // divisibility check.
                if (tournamentInfo.InitialStacksize == 0 && LooksLikeFixedLimitTourneyForStarsState(hand))
                {
                    // Each player's stack is divided by one more than their rebuy count, and the
                    // smallest result is kept. For example, 3000 with 2 rebuys gives 1000 and 1500
                    // with none gives 1500, so 1000 is stored.
                    tournamentInfo.InitialStacksize = (short)hand.Players.Min(x => x.InitialStacksize / (1 + x.TournamentInfo.RebuysCount));
                    tournamentInfo.InitialBbAmount = (short)hand.BBAmount;
                }

                if (tournamentInfo.TotalPlayers == 0)
                {
                    // The player count is estimated from the highest finishing place seen in this
                    // hand; Math.Max against zero keeps negative places from being stored. MTT
                    // detection runs only together with this first estimate.
                    tournamentInfo.TotalPlayers = Math.Max(tournamentInfo.TotalPlayers, hand.Players.Max(x => x.TournamentInfo.Place));
                    tournamentInfo.DetectIsMtt(hand);
                }
                
                // Stores the new entry, or re-stores the one that was modified in place.
                AddOrUpdate(tournamentInfo);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImportTournamentSummary(TournamentSummaryParseData summaryData, out TournamentInfo overwrittedTournamentInfo)
        {
            WaitUntilLoaded();

            lock (_savingLock)
            {
                var tournamentInfo = Get(summaryData.TournamentId);
                if (tournamentInfo == null)
                {
                    // Callers get null when the summary created the entry, because there was
                    // nothing to overwrite.
                    overwrittedTournamentInfo = null;
                    // An entry created from a summary counts as an MTT above 10 players, so 9
                    // players gives false and 18 gives true.
                    AddOrUpdate(new TournamentInfo
                    {
                        Id = summaryData.TournamentId,
                        BuyIn = summaryData.BuyInWithRake,
                        Rake = summaryData.Rake,
                        TotalPlayers = summaryData.TotalPlayers,
                        Room = summaryData.Room,
                        Currency = summaryData.Currency,
                        IsMtt = summaryData.TotalPlayers > 10,
                        UniqueTournamentName = summaryData.UniqueTournamentName
                    });
                }
                else
                {
                    // A snapshot of only the four money and identity fields, taken before they are
                    // overwritten below.
                    overwrittedTournamentInfo = new TournamentInfo
                    {
                        BuyIn = tournamentInfo.BuyIn,
                        Rake = tournamentInfo.Rake,
                        Id = tournamentInfo.Id,
                        Currency = tournamentInfo.Currency
                    };
                    // for now we want to overwrite info from Tournament Summary
                    tournamentInfo.BuyIn = summaryData.BuyInWithRake;
                    tournamentInfo.Rake = summaryData.Rake;
                    tournamentInfo.TotalPlayers = summaryData.TotalPlayers;
                    tournamentInfo.Currency = summaryData.Currency;
                    if (tournamentInfo.UniqueTournamentNameId == 0)
                    {
                        tournamentInfo.UniqueTournamentName = summaryData.UniqueTournamentName;
                    }
                    // The entry was changed in place rather than passed to AddOrUpdate, so the
                    // store is flagged for saving explicitly.
                    RequiresSave = true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Load()
        {
            try
            {
                base.Load();
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException($"Failed to load {nameof(TournamentInfoRepository)}", e);
                // The event is signalled even on failure so that anything waiting on it is
                // released before the exception is rethrown.
                LoadedManualResetEvent.Set();
                throw;
            }
        }

        /// <summary>
        /// Every player's initial stack must be a multiple of 100 and of the big blind. With a big
        /// blind of 20, stacks of 1500 and 1000 pass, while 1510 fails the check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool LooksLikeFixedLimitTourneyForStarsState(Hand hand)
        {
            // In fixed limit tourney for stars initial stacksize of player is always divisible by 100 and bb size.
            return !hand.Players.Any(x => x.InitialStacksize % 100 != 0 || x.InitialStacksize % hand.BBAmount != 0);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitForLoading(object _)
        {
            ClearAndSave();
        }
    }
}
