/*
 * Keeps per-player counts and lists of hands that matched hand-counter filters, where each count
 * is the number of hands not yet marked as checked. TryAddNewHand runs each incoming hand through
 * every filter ID in counterFilterIds and increments the counter of each nickname it hits. It then
 * publishes HandsCounterValueChanged for that player and for every alias containing them. The
 * getters and OnCounterChecked read or reset the same dictionary under syncObj, summing or merging
 * over all players of an alias key. The filter ID list is rebuilt from popup and HUD profiles
 * whenever either collection updates.
 */
using System;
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
    public class HandsCounterDataProvider
    {
        /// <summary>
        /// Mutable per-key state: the pending count and every matched hand, including hands already
        /// checked.
        /// </summary>
        public class CounterData
        {
            /// <summary>
            /// Reset to 0 by OnCounterChecked while Hands keeps its entries, so it can be smaller
            /// than Hands.Count.
            /// </summary>
            public int UncheckedHandsCount;
            public List<Hand> Hands;
        }

        /// <summary>
        /// Dictionary key pairing a filter ID with one nickname and room; default struct equality
        /// compares both fields, so the same player under two filters gets two separate counters.
        /// </summary>
        private struct HandToCounterDependenceKey
        {
            public int CounterFilterId;
            public NicknameRoom PlayersPair;

            [MethodImpl( MethodImplOptions.NoInlining )]
            public HandToCounterDependenceKey( int counterFilterId, NicknameRoom playersPair )
            {
                this.CounterFilterId = counterFilterId;
                this.PlayersPair = playersPair;
            }
        }

        /// <summary>
        /// Filter IDs found in hands-counter cells; replaced as a whole list by
        /// LoadFilterIdsFromPopups, never modified in place.
        /// </summary>
        private List<int> counterFilterIds;
        
        private Dictionary<HandToCounterDependenceKey, CounterData> counters = new Dictionary<HandToCounterDependenceKey, CounterData>();

        /// <summary>
        /// Guards every read and write of counters, since the getters and updates can run on
        /// different threads.
        /// </summary>
        private object syncObj = new object();
        private FilterCheckProxyProvider filterCheckProxyProvider;
        private Repository<PlayerAlias> playerAliasRepository;

        
        /// <summary>
        /// Sums per-player counts over the alias; a player with no entry adds 0, e.g. players with
        /// 3 and 2 unchecked and one absent give 5.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public int GetUncheckedHandsCount( int counterFilterId, PlayerAliasKey playerAliasKey )
        {
            lock( this.syncObj )
            {
                return playerAliasKey.PlayersEnumerated.Sum( x => counters.GetValue( new HandToCounterDependenceKey( counterFilterId, x ) )?.UncheckedHandsCount ?? 0  );
            }
        }

        /// <summary>
        /// Merges the hand lists of all the alias's players; Distinct drops a hand matched by two
        /// of them, and ToList builds the result inside the lock.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public IEnumerable<Hand> GetHands( int counterFilterId, PlayerAliasKey playerAliasKey )
        {
            lock( this.syncObj )
            {
                return 
                    playerAliasKey.PlayersEnumerated.SelectMany( x => counters.GetValue( new HandToCounterDependenceKey( counterFilterId, x ) )?.Hands ?? new List<Hand>() ).Distinct().ToList();
            }
        }

        /// <summary>
        /// Same merge as GetHands but yields database IDs, so two hand objects sharing an ID
        /// collapse into one.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public List<int> GetHandsIds( int counterFilterId, PlayerAliasKey playerAliasKey )
        {
            lock( this.syncObj )
            {
                return playerAliasKey.PlayersEnumerated.SelectMany( x => counters.GetValue( new HandToCounterDependenceKey( counterFilterId, x ) )?.Hands.Select( y => y.IdInDatabase ).ToList() ?? new List<int>() ).Distinct().ToList();
            }
        }
        
        /// <summary>
        /// Resets each player of the alias, with one event per player that had a counter, then
        /// sends one more event for the alias key itself with count 0.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public void OnCounterChecked( int counterFilterid, PlayerAliasKey playerAliasKey )
        {
            foreach( NicknameRoom value in playerAliasKey.PlayersEnumerated )
                OnCounterChecked( counterFilterid, value );
            
            Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Publish(new HandsCounterValueChangedArgs
                                                                        {
                                                                            PlayerAliasKey = playerAliasKey,
                                                                            NewHandsCount = 0,
                                                                            CounterFilterId = counterFilterid
                                                                        });
        }

        /// <summary>
        /// Only an existing counter is reset and announced; an unknown player causes no event. The
        /// event is published while the lock is still held.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public void OnCounterChecked( int counterFilterId, NicknameRoom player )
        {
            lock( this.syncObj )
            {
                CounterData counter = this.counters.GetValue( new HandToCounterDependenceKey( counterFilterId, player ) );
                if( counter != null )
                {
                    // Hands is left intact, so GetHands still returns checked hands.
                    counter.UncheckedHandsCount = 0;

                    Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Publish(new HandsCounterValueChangedArgs
                                                                                {
                                                                                    PlayerAliasKey = PlayerAliasKey.FromSinglePlayer(player),
                                                                                    NewHandsCount = 0,
                                                                                    CounterFilterId = counterFilterId
                                                                                });
                }
            }
        }
        
        /// <summary>
        /// Skips all work unless auto-import is running, at least one counter filter exists, the
        /// build is not premium, and the hand has a hero.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private void TryAddNewHand( Hand hand )
        {
            if( !AutoImportWorker.IsStarted )
                return;

            if( this.counterFilterIds.Count <= 0 )
                return;

            if( Versions.IsPremium || !hand.HasHero )
                return;

            // One analyzer per hand is reused for every filter.
            HandAnalyzer handAnalyzer = new HandAnalyzer( hand, null );
            foreach( int filterId in counterFilterIds )
            {
                FilterCheckProxy proxy = this.filterCheckProxyProvider.GetProxy( filterId );
                if( proxy == null )
                    continue;
                    
                // A null result means no match for this filter; NotNull below additionally filters
                // the list.
                List<string> hitedNicknames = handAnalyzer.CheckCases( proxy );
                if( hitedNicknames == null )
                    continue;

                foreach( string hitedNickname in hitedNicknames.NotNull() )
                {
                    // Increment happens before publishing so the event carries the updated count.
                    int hitedCounter = TryIncreaseCounters( filterId, hitedNickname, hand );

                    NicknameRoom hitedNicknameRoom = NicknameRoomExtensions.ToNicknameRoom(hitedNickname, hand.Room );
                    
                    Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Publish(new HandsCounterValueChangedArgs
                                                                                 {
                                                                                     CounterFilterId = filterId,
                                                                                     PlayerAliasKey = PlayerAliasKey.FromSinglePlayer( hitedNicknameRoom ),
                                                                                     NewHandsCount = hitedCounter
                                                                                 });

                    // Alias totals are recomputed through GetUncheckedHandsCount after the
                    // increment, so they already include this hand; each alias containing the
                    // player gets its own event.
                    foreach( PlayerAlias playerAlias in this.playerAliasRepository.ListObjects.Where( x => x.Players.Contains( hitedNicknameRoom ) ) )
                        Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Publish(new HandsCounterValueChangedArgs
                                                                                     {
                                                                                         CounterFilterId = filterId,
                                                                                         PlayerAliasKey = PlayerAliasKey.FromAlias( playerAlias.Id ),
                                                                                         NewHandsCount = GetUncheckedHandsCount( filterId, PlayerAliasKey.FromAlias( playerAlias.Id ) )
                                                                                     });
                }
            }
        }

        /// <summary>
        /// First hit for a key creates an entry with count 1 and the hand; later hits append and
        /// return the new count, e.g. a third hit returns 3. A hand matched twice for one key is
        /// stored twice.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private int TryIncreaseCounters( int counterFilterId, string nickname, Hand hand )
        {
            lock( this.syncObj )
            {
                CounterData target;
                HandToCounterDependenceKey key = new HandToCounterDependenceKey( counterFilterId, nickname.ToNicknameRoom( hand.Room ));
                if( !this.counters.TryGetValue( key, out target ) )
                {
                    this.counters.Add( key, new CounterData{ Hands = new List<Hand>{ hand }, UncheckedHandsCount = 1 } );
                    return 1;
                }
                else
                {
                    target.Hands.Add( hand );
                    target.UncheckedHandsCount++;
                }

                return target.UncheckedHandsCount;
            }
        }

        /// <summary>
        /// Materializes the lazy query so later reads see a fixed snapshot.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private void LoadFilterIdsFromPopups()
        {
            this.counterFilterIds = GetCounterFilters().ToList();
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private IEnumerable<int> GetCounterFilters()
        {
            // Popups from both profile kinds are unioned, every stats-table cell is scanned, and
            // only hands-counter contents contribute their FilterId; duplicates are removed.
            return Workflow.Get<Repository<PopupProfile>>().ListObjects.Select( x => x.Popup )
                           .Union( Workflow.Get<Repository<HudProfile>>().ListObjects.Select( x => x.Popup ) )
                           .SelectMany( x => x.GetAllStatsTables() )
                           .SelectMany( x => x.Cells.Select( y => y.Content ) )
                           .OfType<HandsCounterCellContent>()
                           .Select( x => x.FilterId )
                           .Distinct();
        }

        /// <summary>
        /// Any change to either profile collection triggers a full rebuild of the filter ID list,
        /// ignoring which profile changed.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnHudProfileCollectionUpdated( HudProfile args ) => LoadFilterIdsFromPopups();

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnPopupProfileCollectionUpdated( PopupProfile args ) => LoadFilterIdsFromPopups();
    }
}
