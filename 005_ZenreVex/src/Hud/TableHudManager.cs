/*
 * Keeps the HUD of one table window in step with the hands played there. Live messages are turned
 * into hands by a per-side-software converter and passed to HandleDynamicHand, while hands
 * imported from history arrive through OnHandAutoImported. Both paths run under one shared lock,
 * build a HudData snapshot, and call CreateHud the first time and UpdateHudForNewHand or
 * UpdateHudForHand afterwards. Each of those refreshes the logical HUD model, then pushes it to
 * the view manager on the UI dispatcher and waits. CurrentHudData holds the last snapshot and is
 * reused by showdown updates, table-stats toggles and profile switches. Once Dispose sets its
 * flag, incoming hands are dropped.
 */
using Common;
using Gurock.SmartInspect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ClientServerCommon;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
    {
        public nint TableHwnd { get; set; }
        public Rooms Room { get; set; }
        public HudData CurrentHudData { get; private set; }

        /// <summary>
        /// Chooses how GetTableClientArea shapes the window area, and stops OnHandAutoImported from
        /// renaming the log session after the hand's table.
        /// </summary>
        public bool IsReplayer;
        /// <summary>
        /// Set only after the view manager has built the view without error. Both update methods
        /// return early while it is false, so every new hand goes to CreateHud instead.
        /// </summary>
        public bool IsHudCreated;
        /// <summary>
        /// Serializes dynamic and auto-imported hand handling, table-stats switching and disposal
        /// for this table.
        /// </summary>
        private readonly object _lockKey = new object();
        public FrameworkElement HudView;

        public Grid RootGrid;
        /// <summary>
        /// Passed to HudDataHelper as a ToList copy each time, so a snapshot never shares this list
        /// with later toggles.
        /// </summary>
        private List<string> _nicknamesInTableStatsMode;

        private readonly IRegHelper _regHelper;
        private readonly TableDynamicHandsFlow _tableDynamicHandsFlow;
        /// <summary>
        /// One converter per side software, created lazily by GetHandFromMessageProvider and
        /// guarded by locking the dictionary itself.
        /// </summary>
        private readonly Dictionary<SideSoftware, HandFromMessageManager> _heroneamesProviders;
        /// <summary>
        /// Taken from the Workflow registry when it yields one; otherwise a cache held only by this
        /// manager.
        /// </summary>
        private readonly TablesPsdCache _tablesPsdCache;

        /// <summary>
        /// Set when CreateHud refuses a table because its stakes exceed the allowed limit.
        /// </summary>
        private bool _hudAbsent;
        /// <summary>
        /// IndexOnTable of the last accepted non-live message, used to drop sequences that arrive
        /// out of order; live hands reset it to 0.
        /// </summary>
        private int _lastProcessedMessageIndex;
        private HudViewLogical _hudViewLogical;
        private TableHudViewManager _tableHudViewManager;
        private bool _isHudViewManagerDisposed;
        public global::Common.SessionAdvanced Log;
        /// <summary>
        /// Tells the first message of a game, which builds a fresh hand-start HUD, apart from later
        /// actions in the same game.
        /// </summary>
        private long _lastProcessedMessageGameNumber;
        /// <summary>
        /// Null until the first import. A lifted comparison with null is false (null &gt; 5 is
        /// false), so the first imported hand always passes the ordering check.
        /// </summary>
        private long? _lastAutoImportedGameNumber;

        /// <summary>
        /// The manager of the HUD of one table window. isReplayer is set for the replayer's own
        /// window.
        /// </summary>
        public TableHudManager(nint tableHwnd, Rooms room, bool isReplayer)
        {
            TableHwnd = tableHwnd;
            Room = room;
            IsReplayer = isReplayer;

            // When the registry yields null, a local instance is used.
            _regHelper = Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish();
            _tableDynamicHandsFlow = new TableDynamicHandsFlow();
            _heroneamesProviders = new Dictionary<SideSoftware, HandFromMessageManager>();
            _tablesPsdCache = Workflow.Get<TablesPsdCache>() ?? new TablesPsdCache();
            _nicknamesInTableStatsMode = new List<string>();
            // The session is keyed by the window handle; later calls rename it to the table name
            // once a hand supplies one.
            Log = LogSessions.GetTableSession(tableHwnd);
        }

        public void HandleDynamicMsg(DynamicMessagesSequence msg)
        {
            // Early unlocked exit; HandleDynamicHand checks the flag again under the lock.
            if (_isHudViewManagerDisposed)
            {
                return;
            }
            Log.EnterMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString}");
            var sW = Stopwatch.StartNew();
            Hand hand = null;
            try
            {
                // If Process throws after GetHand succeeds, the exception is logged, but the hand
                // already obtained still goes on to HandleDynamicHand.
                hand = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
                hand.Process(_regHelper);
            }
            catch (Exception ex)
            {
                Log.LogException("Exception in THM.HandleDynamicMsg", ex);
            }
            if (hand != null)
            {
                HandleDynamicHand(hand);
            }
            else
            {
                Log.LogError("hand in null in THM.HandleDynamicMsg");
            }
            sW.Stop();
            Log.LeaveMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString} {sW.ElapsedMilliseconds}ms");
        }

        public void HandleDynamicHand (Hand hand)
        {
            try
            {
                // Filters run in a fixed order, and each one can end the call without touching the
                // HUD: message order, zoom fold, fold in the current game, hero-only-action
                // option, sit-out.
                lock (_lockKey)
                {
                    HudData hudData;

                    Log.LogMessage($"Enter THM.HandleDynamicHand.lock for #{hand.DynamicMessage?.IndexOverall}");
                    if (_isHudViewManagerDisposed)
                        return;

                    // Only non-live hands carry a sequence index to order by. With 7 already
                    // processed, a message with index 5 is dropped, while another with index 7
                    // passes because the test is strictly less-than.
                    if (false == hand.IsLive)
                    {
                        if (hand.DynamicMessage == null)
                        {
                            throw new ArgumentException("hand.DynamicMessage is null");
                        }
                        if (hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
                        {
                            Log.LogWarning($"Skipping messagesSequence because older sequence has been already processed\r\nmsg.IndexOnTable={hand.DynamicMessage.IndexOnTable}\r\n_lastProcessedMessageIndex={_lastProcessedMessageIndex}\r\n{hand.DynamicMessage}");
                            return;
                        }
                    }

                    // A live hand resets the index to 0, so the next non-live message is accepted
                    // whatever its index.
                    _lastProcessedMessageIndex = hand.IsLive ? 0 : hand.DynamicMessage?.IndexOnTable ?? 0;

                    // Passes the seated nicknames to the per-window cache. Anonymous tables use
                    // RemoveLeavedPlayers, named tables use CheckLeavedPlayers.
                    if (hand.IsAnonimousTable)
                    {
                        _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                    }
                    else
                    {
                        _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                    }

                    // On zoom tables the HUD is frozen once the configured hero has folded.
                    if (hand.IsZoom)
                    {
                        if (hand.HeroPlayerByConfig != null)
                        {
                            if (hand.HeroPlayerByConfig.IsFolded)
                                return; //skip if hero folded
                        }
                    }

                    // This check reads the flow state left by earlier messages, before this hand
                    // is recorded. After the hero folds, later messages of the same game are
                    // ignored.
                    if (_tableDynamicHandsFlow.СurrentGamenumber == hand.GameNumber)
                    {
                        if (_tableDynamicHandsFlow.IsHerosFoldHappened)
                            return;
                    }

                    // Records the hand; ShouldUpdateHud later compares snapshots against the last
                    // hand recorded here.
                    _tableDynamicHandsFlow.OnDynamicHandReceived(hand);

                    // With this option on, the HUD refreshes only when the hero is next to act. In
                    // the initial state that is the first player to act; otherwise it is the last
                    // action's NextPlayerToAct, compared with the configured hero by !=.
                    if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                    {
                        if (hand.IsInInitialState && hand.FirstPlayerToAct != hand.HeroPlayerByConfig)
                            return;
                        if (false == hand.IsInInitialState)
                        {
                            var lastAction = hand.LastAction;
                            var playerToAct = lastAction?.NextPlayerToAct;
                            if (playerToAct != hand.HeroPlayerByConfig)
                                return;
                        }
                    }

                    // No HUD work while the hero is sitting out.
                    if (hand.HeroPlayerSitOuted != null)
                        return;

                    // First message of a new game number. An initial or unverified live hand gets
                    // a hand-start snapshot, any other gets an action snapshot. The view is
                    // created if absent, or rebuilt for the new hand.
                    if (hand.GameNumber != _lastProcessedMessageGameNumber)
                    {
                        hudData = hand.IsInInitialState || hand.IsLiveUnverified ?
                            HudDataHelper.GetHudDataOnHandStart(
                                hand, 
                                HandSources.Dynamic, 
                                hand.HeroPlayer, 
                                Log, 
                                _nicknamesInTableStatsMode.ToList(),  
                                hudProfile: null) :
                            HudDataHelper.GetHudDataOnActionInHand(
                                hand, 
                                HandSources.Dynamic, 
                                hand.HeroPlayer, 
                                Log, 
                                _nicknamesInTableStatsMode.ToList(),  
                                hudProfile: null);
                        hudData.TableHudManager = this;
                        if (false == IsHudCreated)
                            CreateHud(hudData);
                        else
                            UpdateHudForNewHand(hudData);

                        _lastProcessedMessageGameNumber = hand.GameNumber;
                        return;
                    }

                    // Unverified live hands update the HUD only through the new-game branch above,
                    // never mid-game.
                    if (hand.IsLiveUnverified)
                    {
                        return;
                    }
                    // Later action in the game already shown; a null snapshot leaves the HUD
                    // unchanged.
                    hudData = HudDataHelper.GetHudDataOnActionInHand(
                        hand,
                        HandSources.Dynamic,
                        hand.HeroPlayer,
                        Log,
                        _nicknamesInTableStatsMode.ToList(),
                        hudProfile: null);
                    if (hudData == null)
                        return;

                    hudData.TableHudManager = this;
                    UpdateHudForHand(hudData);
                    _lastProcessedMessageGameNumber = hand.GameNumber;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed here; the lock statement has already
                // released the lock.
                Log.LogException("in TableHudManager.HandleDynamicHand", ex);
            }
        }


        public void OnHandAutoImported(Hand hand)
        {
            Log.EnterMethod($"TableHudManager.OnHandAutoImported");
            var objectLock = _lockKey;
            // Monitor.Enter with the ref flag lets the finally block release the lock only if it
            // was actually acquired.
            var lockWasTaken = false;
            try
            {
                Monitor.Enter(objectLock, ref lockWasTaken);
                // Renames the log session to the hand's table name, except for the replayer
                // window.
                if (Log.Name != hand.TableName && false == string.IsNullOrWhiteSpace(hand.TableName) && false == IsReplayer)
                {
                    Log.Name = hand.TableName;
                }

                // Hands imported out of order do not overwrite a HUD built from a newer game. With
                // game 120 shown, an imported game 118 is skipped.
                if (_lastAutoImportedGameNumber > hand.GameNumber)
                {
                    Log.LogMessage($"Skipping updating hud for auto imported hand #{hand.GameNumber} because HUD at this table has been updated for hand with bigger gamenumber #{_lastAutoImportedGameNumber}");
                    // Each early return logs its own LeaveMethod, because the one after the
                    // finally block runs only when the try completes normally.
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                Log.LogMessage($"Entered lock in OnHandAutoImported hand#{hand.GameNumber}");

                if (_isHudViewManagerDisposed)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }
                // Imported hands always use a hand-start snapshot, whatever the state of the game.
                var hudData = HudDataHelper.GetHudDataOnHandStart(
                    hand, 
                    HandSources.AutoImport, 
                    hand.HeroPlayer, 
                    Log, 
                    _nicknamesInTableStatsMode.ToList(), 
                    hudProfile: null);
                if (hudData == null)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }
                hudData.TableHudManager = this;
                if (hudData.Hand.IsAnonimousTable)
                {
                    _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                }
                else
                {
                    _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                }

                if (IsHudCreated)
                {
                    UpdateHudForNewHand(hudData);
                }
                else
                {
                    CreateHud(hudData);
                }
                // Recorded only after the HUD was created or updated. No catch is present, so an
                // exception propagates to the caller after the lock is released.
                _lastAutoImportedGameNumber = hand.GameNumber;
            }
            finally
            {
                if (lockWasTaken) Monitor.Exit(objectLock);
            }
            Log.LeaveMethod("TableHudManager.OnHandAutoImported");
        }

        public void HandleNewShowdownInfo(ShowdownHudInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            Log.EnterMethod("TableHudManager.HandleNewShowdownInfo");

            // The logical view exists once CreateHud has got past the window check. Until then the
            // info is neither stored nor shown.
            if (_hudViewLogical != null)
            {
                _hudViewLogical.HandleShowdownHudInfoChanged(info);

                // Stored on the snapshot so UpdateHudForNewHand can carry it over while it still
                // belongs to the hand shown.
                CurrentHudData.ShowdownHudInfo = info;
                if (_hudViewLogical.RequiresUpdate)
                    UpdateHudForHand(CurrentHudData);
            }

            Log.LeaveMethod("TableHudManager.HandleNewShowdownInfo");
        }

        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsModeActivated)
        {
            object objectLock = _lockKey;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(objectLock, ref lockWasTaken);
                // AddIfNotContains and RemoveIfExists keep each nickname in the list at most once.
                if (isTableStatsModeActivated)
                    _nicknamesInTableStatsMode.AddIfNotContains(nickname);
                else
                    _nicknamesInTableStatsMode.RemoveIfExists(nickname);
                // The current snapshot gets its own copy, so the HUD reflects the toggle without
                // waiting for a new hand.
                CurrentHudData.PlayersInTableStatsMode = _nicknamesInTableStatsMode.ToList();

                _hudViewLogical?.HandleTableStatsModeSwitch(nickname, isTableStatsModeActivated);

                // The view manager receives a callback that re-evaluates ShouldUpdateHud against
                // the current snapshot.
                _tableHudViewManager.OnHandUpdate(() => ShouldUpdateHud(CurrentHudData));
            }
            finally
            {
                if (lockWasTaken) Monitor.Exit(objectLock);
            }
        }

        public void CreateHud(HudData hudData)
        {
            if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
            {
                Log.Name = hudData.Hand.TableName;
            }
            Log.EnterMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
            Log.IncCounter("CreateHud calls");
            try
            {
                // Three cases skip the stake check: the PokerMaster room, an active trial, and
                // replayer hands. All other hands are checked against the subscription.
                if (hudData.Hand.Room == Rooms.PokerMaster)
                {
                    //dont exit
                }
                else if (LicenseProvider.TrialInfoAnswer != null && LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive)
                {
                    //dont exit
                }
                else if (hudData.HandSource == HandSources.Replayer)
                {
                    //dont exit
                }
                else
                {
                    var hand = hudData.Hand;
                    var licInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
                    // Without an active, unexpired subscription, fixed caps apply to amounts times
                    // 100. A tourney buy-in of 15 gives 1500 > 1300 and is refused, while 10 gives
                    // 1000 and passes. A limit big blind of 2 gives 200, which is not greater than
                    // 200 and passes. A no-limit big blind of 0.5 gives 50 > 25 and is refused.
                    if (null == licInfo || false == licInfo.IsActive || licInfo.DateEnds <= DateTime.Now)
                    {
                        if (hand.IsTourney)
                        {
                            if (hand.TournamentInfo.BuyIn * 100 > 1300d)
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                                // The HUD stays uncreated. IsHudCreated remains false, so the next
                                // hand at this table runs the check again.
                                _hudAbsent = true;
                                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                                return;
                            }
                        }
                        else if (hand.IsLimit)
                        {
                            if (hand.BBAmount * 100 > 200d)
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                                _hudAbsent = true;
                                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                                return;
                            }
                        }
                        else
                        {
                            if (hand.BBAmount * 100 > 25d)
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                                _hudAbsent = true;
                                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                                return;
                            }
                        }
                    }
                    else
                    {
                        // With an active subscription, the caps come from the subscription info
                        // instead of fixed numbers.
                        if (hand.IsTourney)
                        {
                            if (hand.TournamentInfo.BuyIn * 100 > licInfo.MaxBuyinInCents)
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.GetStrokes().FirstOrDefault()));
                                _hudAbsent = true;
                                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                                return;
                            }
                        }
                        else
                        {
                            // && binds tighter than ||, so this reads as limit over LimCashMaxBb,
                            // or no-limit over NlCashMaxBb. A no-limit big blind of 1 with
                            // NlCashMaxBb 50 gives 100 > 50 and is refused.
                            if (hand.BBAmount * 100 > licInfo.LimCashMaxBb && hand.IsLimit || hand.BBAmount * 100 > licInfo.NlCashMaxBb && !hand.IsLimit)
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.GetStrokes().FirstOrDefault()));
                                _hudAbsent = true;
                                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                                return;
                            }
                        }
                    }
                }

                // Without a window area the method returns before anything is built, so a later
                // hand retries creation.
                var windowArea = GetWindowToShowHudOn(hudData);

                if (!windowArea.HasValue)
                    return;


                var createArgs = HudScaleHelper.GetHudTableArea(windowArea.Value);
                // The logical model and a new view manager are built on the calling thread.
                // CurrentHudData is set before view creation, so it holds this snapshot even if
                // creation fails.
                _hudViewLogical = new HudViewLogical(hudData, createArgs, this);

                _tableHudViewManager = new TableHudViewManager();

                CurrentHudData = hudData;

                var hudCreated = true;
                // The view is built on the UI dispatcher, and Wait blocks the caller, usually
                // holding _lockKey, until it finishes. A failure is reported back through the
                // captured hudCreated flag.
                DispatcherHelper.Invoke(() =>
                {
                    try
                    {
                        _tableHudViewManager.Create(_hudViewLogical, hudData, Log);
                    }
                    catch (Exception e)
                    {
                        Log.LogExceptionUnique("Failed to create HDD in  _tableHudViewManager.Create", e, level: Level.Warning);
                        hudCreated = false;
                    }
                }).Wait();


                // On failure the flag stays false, and the next hand calls CreateHud again with a
                // fresh view manager.
                this.IsHudCreated = hudCreated;
            }
            finally
            {
                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
            }
        }

        public void UpdateHudForNewHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForNewHand calls");
            if (false == IsHudCreated)
                return;

            var windowArea = GetWindowToShowHudOn(hudData);

            if (!windowArea.HasValue)
                return;

            var createArgs = HudScaleHelper.GetHudTableArea(windowArea.Value);


            // The showdown info is moved to the new snapshot only if it belongs to the hand
            // currently shown and that hand is dynamic. The test checks the current hand, not the
            // incoming one.
            if (CurrentHudData.ShowdownHudInfo != null
                && CurrentHudData.Hand.GameNumber == CurrentHudData.ShowdownHudInfo.Hand.GameNumber
                && CurrentHudData.Hand.IsDynamic)
            {
                hudData.ShowdownHudInfo = CurrentHudData.ShowdownHudInfo;
            }

            CurrentHudData = hudData;
            // A new hand always gets a new logical model, unlike UpdateHudForHand, which updates
            // the existing one.
            _hudViewLogical = new HudViewLogical(hudData, createArgs, this);
            // Blocks until the UI dispatcher has applied the new hand; ShouldUpdateHud is passed
            // as a callback for the view manager to evaluate.
            DispatcherHelper.Invoke(() => _tableHudViewManager.OnNewHandReceived(_hudViewLogical, hudData, () => ShouldUpdateHud(hudData))).Wait();
        }

        public void UpdateHudForHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForHand calls");
            if (false == IsHudCreated)
                return;

            // Mid-hand updates reuse the logical model that CreateHud or UpdateHudForNewHand built
            // for this game.
            _hudViewLogical.Update(hudData);
            CurrentHudData = hudData;

            DispatcherHelper.Invoke(() => _tableHudViewManager.OnHandUpdate(() => ShouldUpdateHud(hudData))).Wait();
        }

        /// <summary>
        /// True only when the hero-only option is off and the snapshot's game differs from the last
        /// dynamic hand recorded. The hand must also be dynamic, its last action must not be the
        /// hero's fold, and the source must not be the replayer. With the flow at game 100, a
        /// dynamic snapshot of game 99 gives true.
        /// </summary>
        private bool ShouldUpdateHud(HudData hudData)
        {
            if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                return false;
            var lastHandGameNumber = _tableDynamicHandsFlow.GetLastHand()?.GameNumber;
            if (lastHandGameNumber != hudData.Hand.GameNumber && hudData.Hand.IsDynamic && !hudData.Hand.IsLastActionHerosFold())
            {
                return hudData.HandSource != HandSources.Replayer;
            }
            return false;
        }

        public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
        {
            // Locks the dictionary so concurrent callers for the same side software share one
            // converter. The converter is built with the room-specific hero-name, title and
            // title-verification helpers.
            lock (_heroneamesProviders)
            {
                if (_heroneamesProviders.ContainsKey(sideSoftware))
                    return _heroneamesProviders[sideSoftware];

                HandFromMessageManager threadFromMessageProvider =
                    new HandFromMessageManager(
                        this.Room,
                        sideSoftware,
                        HeronameProviderFactory.GetHeronameProvider(this.Room),
                        TableTitleDataHelperFactory.GeTableTitleDataHelper(this.Room),
                        VerifyTableTitleProvider.Get(this.Room));

                _heroneamesProviders.Add(sideSoftware, threadFromMessageProvider);
                return threadFromMessageProvider;
            }
        }

        private Rect? GetWindowToShowHudOn(HudData hudData)
        {
            // For ordinary tables the raw client area is returned as is.
            var windowClientArea = WinApiHelper.GetClientArea(hudData.TableHwnd);
            if (null == windowClientArea)
            {
                LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName").LogWarning("Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
                return null;
            }

            if (hudData.HandSource == HandSources.Replayer)
            {
                // Replayer windows drop the shadow margin and get a -30 top adjustment. If the
                // replayer's current hand is known, its replayer size then replaces width and
                // height, keeping the left and top.
                windowClientArea = windowClientArea.Value.SubsctractMargin(ObteTia.MaterialWindow.ShadowMarginShift).ExtentTop(-30d);

                if (hudData.ReplayerViewModel?.CurrentHand == null)
                    return windowClientArea;

                windowClientArea = new Rect(
                       windowClientArea.Value.Left, //x
                       windowClientArea.Value.Top,
                       hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
                       hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height
                       );
            }

            return windowClientArea;
        }

        /// <summary>
        /// Same shaping as GetWindowToShowHudOn, but chosen by IsReplayer and CurrentHudData rather
        /// than by a snapshot's hand source.
        /// </summary>
        public Rect? GetTableClientArea()
        {
            var windowClientArea = WinApiHelper.GetClientArea(TableHwnd);
            if (null == windowClientArea)
                return null;

            if (IsReplayer)
            {
                // A replayer window less than 30 high yields null before the 30-unit top
                // adjustment is applied.
                if (windowClientArea.Value.Height < 30)
                    return null;
            }
            else
            {
                return windowClientArea.Value;
            }

            windowClientArea = windowClientArea.Value.SubsctractMargin(ObteTia.MaterialWindow.ShadowMarginShift).ExtentTop(-30d);

            if (CurrentHudData?.ReplayerViewModel?.CurrentHand == null)
                return windowClientArea;

            return new Rect(
                   windowClientArea.Value.Left, //x
                   windowClientArea.Value.Top,
                   CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
                   CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height
                   );
        }

        public Rect? GetTablePrescaleClientArea()
        {
            var tableClientArea = GetTableClientArea();
            if (!tableClientArea.HasValue)
                return null;
            // Applies the same scaling helper used at HUD creation and returns only its prescaled
            // client area.
            return HudScaleHelper.GetHudTableArea(tableClientArea.Value).PrescaledClientArea;
        }

        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            // Mutates the passed game-type option itself, then saves the config before rebuilding
            // the HUD.
            gameType.HudProfileId = profileId;
            ConfigGameTypes.I.RequiresProfilesDialog = true;
            ConfigGameTypes.I.Save();
            SwitchProfile(gameType, profileId);
        }

        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // Adds the game type to the front of the recent list only when no entry Equals it, so
            // the list holds no duplicates.
            if (ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)) == false)
                ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);
            ConfigGameTypes.I.Save();
            SwitchProfile(gameType, profileId);
        }

        /// <summary>
        /// Rebuilds the current hand's snapshot with the same source, preferred-seat player and
        /// replayer model. The hand-start or action builder is picked to match the snapshot's
        /// state, then the chosen game type, profile entity and popup proxy are applied. Goes
        /// through UpdateHudForNewHand, so nothing happens before the HUD is created.
        /// </summary>
        private void SwitchProfile(GameTypeOption gameType, int profileId)
        {
            HudData hudData;
            if (CurrentHudData.IsInitialHandState)
                hudData = HudDataHelper.GetHudDataOnHandStart(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log, _nicknamesInTableStatsMode.ToList(), hudProfile: null, replayerHandViewModel: CurrentHudData.ReplayerViewModel);
            else
                hudData = HudDataHelper.GetHudDataOnActionInHand(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log, _nicknamesInTableStatsMode.ToList(), hudProfile: null, replayerHandViewModel: CurrentHudData.ReplayerViewModel);
            if (hudData == null)
                return;

            hudData.GameTypeOption = gameType;
            hudData.HudProfile = profileId.GetEntity<HudProfile>();
            hudData.HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(profileId);
            hudData.TableHudManager = this;
            UpdateHudForNewHand(hudData);
        }

        public void Dispose()
        {
            // Taking the lock waits out any hand handling in progress. The flag is set first, so
            // later calls return early.
            lock (_lockKey)
            {
                _isHudViewManagerDisposed = true;

                if (Log != null)
                    LogSessions.RemoveSession(Log);

                // The view manager is disposed through the dispatcher helper; when it returns
                // null, there is nothing to wait on.
                var invokation = DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    _tableHudViewManager?.Dispose();
                });

                invokation?.Wait();
            }
        }
    }
}
