/*
 * Builds and keeps up to date the logical tree of one table's HUD: stat page items for each seated
 * player placed around the seats, the HUD menu, and the cells of the last showdown. The
 * constructor builds the first tree from a HudData. Each later HudData goes through Update, which
 * keeps the previous one for comparison and removes, collapses, restores or adds items as players
 * fold or as display options start or stop hitting. Every position comes from HudDeltaHelper,
 * using HudDeltaParams stored on the child and the table area's prescaled size and gaps, so
 * OnTableSizeChanged can move children without rebuilding them. Changes to Children set
 * RequiresUpdate, and most failures inside the constructor and Update are logged instead of
 * thrown.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Threading.Tasks;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud.Controls;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public partial class HudViewLogical
        : GridLogical
    {
        #region Fields

        private readonly PlayerNotesProvider _playerNotesProvider;
        /// <summary>
        /// Per-table statistics cache that GetStatisticsViewData reads when a player is in table
        /// stats mode, keyed by table window handle and zoom flag.
        /// </summary>
        private readonly TablesPsdCache _tablesPsdCache;
        /// <summary>
        /// The same list object as the template context's NoteGroups, taken once in the constructor
        /// and put into every StatisticsViewData.
        /// </summary>
        private readonly List<NoteGroup> _noteGroups;

        /// <summary>
        /// Template context shared by the whole HUD. Each player's items get a clone of it with the
        /// player and table stats mode set, so changes made for one player stay off this instance.
        /// </summary>
        private readonly StatisticsViewContext _statisticsViewContext;

        /// <summary>
        /// Update publishes to it when a player's dynamic display data differs from the last state;
        /// it is also stored in the context as DisplayDataEventAggregator.
        /// </summary>
        public DisplayDataChangedEventAggregator DisplayDataChangedEventAggregator;
        /// <summary>
        /// Gets each player of the hand once at the end of every Update pass that does not throw;
        /// it is also stored in the context.
        /// </summary>
        public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;

        /// <summary>
        /// Data from the call before the latest; Update sets it from _data just before replacing
        /// _data, and the constructor starts both with the same object.
        /// </summary>
        private HudData _previousData;
        private HudData _data;

        /// <summary>
        /// Gives the prescaled client size and gaps used for positions. It may be null, in which
        /// case AddStatPageItem logs a warning and adds nothing, and the constructor skips the menu
        /// and showdown.
        /// </summary>
        private readonly HudTableArea _hudArea;
        /// <summary>
        /// Log session of the table's HUD manager, or the general HUD session when the data has no
        /// manager.
        /// </summary>
        private readonly SessionAdvanced _log;
        private readonly PreflopChartsDetectionManager _preflopChartsDetectionManager;

        /// <summary>
        /// Hand history id can be for plain 10-handed table
        /// but actual open can be 6-handed (active + 5 empty) with another offset.
        /// </summary>
        public int Offset;

        private HeroIdProvider _heroIdProvider;
        #endregion

        /// <summary>
        /// Builds the HUD of a hand: for every seated player the stat page items of the HUD profile
        /// that apply to the player at this point of the hand, placed around the player's seat,
        /// the HUD menu, and the last showdown when there is one.
        /// </summary>
        public HudViewLogical(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            if (hudData == null)
                throw new ArgumentNullException(nameof(hudData));

            // Columns and rows stay empty; children are placed with top-left alignment and margins
            // computed from their delta params.
            Columns = new List<ColumnDefinitionLogical>();
            Rows = new List<RowDefinitionLogical>();

            // Both fields start with the constructor's data; Update moves _data into _previousData
            // before storing the new value.
            _data = hudData;
            _previousData = hudData;
            _hudArea = hudArea;
            _log = hudData.TableHudManager?.Log ?? LogSessions.Hud;
            // The caches and notes providers come from the Workflow service locator, so they must
            // be registered there before any HUD is built.
            _tablesPsdCache = Workflow.Get<TablesPsdCache>();
            _playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            _preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();
            _heroIdProvider = new HeroIdProvider();

            DisplayDataChangedEventAggregator = new DisplayDataChangedEventAggregator();
            PlayerStacksizeDataChangedEventAggregator = new PlayerStacksizeDataChangedEventAggregator();

            var hand = hudData.Hand;
            // Replayer hands change several rules below: the hero never gets items, and fold
            // hiding by the hero's fold is turned off.
            var isReplayer = hudData.HandSource == HandSources.Replayer;
            var hero = hudData.PlayerOnPrefferedSeat;

            // The hero's seat is turned to the preferred seat of the room, and every other seat
            // with it.
            var preferedSeat = ConfigRooms.I.GetPreferedSeat(hand.TableSize, hand.Room);
            // Offset is the hero's seat minus the preferred seat, e.g. hero in seat 5 and
            // preferred seat 3 gives 2; AddStatPageItem passes it to SeatNmbHelper.Offset for
            // every player. It stays 0 when there is no hero or the preferred seat is 0 or less.
            Offset = hero != null && preferedSeat > 0 ? hero.SeatNmb - preferedSeat : 0;

            // Template for every per-player context. HeroId is 0 and HeroPlayer is default when no
            // player sits on the preferred seat; dynamic and positional HUD are both switched on
            // here.
            _statisticsViewContext = new StatisticsViewContext
            {
                HudViewLogical = this,
                TableHudManager = hudData.TableHudManager,
                IsHud = true,
                HudProfile = hudData.HudProfile,
                PopupProfile = hudData.MainPopupProfile,
                IsEditorsPreview = hudData.IsEditorsPreview,
                IsReplayer = isReplayer,
                IsAnonimousTable = hand.IsAnonimousTable,
                IsLive = hand.IsLive || hand.IsLiveUnverified,
                ISwitchProfileDialogObserver = iSwitchProfileDialogObserver,
                PlayerOnPrefferedSeat = hero,
                HeroPlayer = hero != null ? hero.Nickname.ToNicknameRoom(hand.Room) : default,
                HeroId = hero != null ? HeroIdProvider.GetHeroId(hero.Nickname, hand.Room) : (byte)0,
                DisplayDataEventAggregator = DisplayDataChangedEventAggregator,
                PlayerStacksizeDataChangedEventAggregator = PlayerStacksizeDataChangedEventAggregator,
                FilterStatDataEventAggregator = new FiltersDataChangedEventAggregator(),
                BadgeActivatedEventAggregator = new PlayerBadgeActivatedEventAggregator(),
                BadgeDeactivatedEventAggregator = new PlayerBadgeDeactivatedEventAggregator(),
                ExpressionEventAggregator = new ExpressionStatChangedEventAggregator(),
                IsDynamicHudEnabled = true,
                IsPositionalHudEnabled = true,
            };
            // Kept in a field so each StatisticsViewData carries the same note groups without
            // asking the context again.
            _noteGroups = _statisticsViewContext.NoteGroups;

            // A failure here is logged through LogExceptionUnique and swallowed, so the HUD can
            // end up holding only the children added before the failure.
            try
            {
                // Every player of the hand goes through the same filter; the hero and folded
                // players are sorted out inside AddPlayersStatPageItems.
                foreach (var player in hand.Players)
                    AddPlayersStatPageItems(player, hudData);

                // No menu in the editor preview or without a table area to place it in.
                if (!hudData.IsEditorsPreview && hudArea != null)
                {
                    // The menu's params use name offset 0 and Guid.Empty as item id; they are
                    // stored on the menu so OnTableSizeChanged can recompute its position.
                    var menuDeltaParams = new HudDeltaParams(hand.Room, hand.TableSize, hudData.GameType, 0, Guid.Empty, isReplayer);
                    var menuPoint = HudDeltaHelper.GetPosition(menuDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
                    AddLogicalChild(new HudMenuLogical(_statisticsViewContext)
                        {
                            GameType = hudData.GameTypeOption,
                            HudProfileId = hudData.HudProfile.Id,
                            ISwitchProfileDialogObserver = iSwitchProfileDialogObserver,
                            HudDeltaParams = menuDeltaParams,
                            TableHwnd = hudData.TableHwnd,
                            IsReplayer = isReplayer
                        }
                        .WithMargin(menuPoint.X, menuPoint.Y, 0, 0)
                        .AlignTopLeft());
                }

                // The last showdown is drawn only when there is showdown info, the setting is on
                // and there is a table area.
                if (hudData.ShowdownHudInfo != null && ConfigHudGeneral.I.ShowLastShowdown && hudArea != null)
                    FindAndShowShowdownCellsInHud(hudData.ShowdownHudInfo, hudData, hudArea);
            }
            catch (Exception exception)
            {
                LogSessions.Hud.LogExceptionUnique("in HudViewLogical..ctor", exception);
            }
        }

        /// <summary>
        /// Adds the stat page items of the HUD profile that apply to the player: the hero gets only
        /// the items meant for the hero, and items with display options only when the options hit
        /// at this point of the hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddPlayersStatPageItems(PlayerInHand player, HudData hudData)
        {
            // The hero is matched by nickname against the player on the preferred seat; with no
            // such player nobody counts as hero.
            var isHero = player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;
            var nicknameRoom = player.Nickname.ToNicknameRoom(hudData.Hand.Room);
            // A clone keeps the player and table stats mode on this player's items only, leaving
            // the shared template unchanged.
            var context = _statisticsViewContext.Clone().WithPlayer(nicknameRoom)
                .TableStatsMode(hudData.IsInTableStatsMode(player.Nickname));
            // Stats are fetched before the fold check because hand count, regular flag and game
            // type stats feed the display option checks below.
            var data = GetStatisticsViewData(player, hudData, context.IsTableStatsMode);
            // Null when the data has no dynamic display list or no entry for this player; then
            // neither the fold check nor the dynamic option check applies.
            var displayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == player.Nickname);

            // Folded players get no panels when the HUD hides them.
            if (displayData != null && (displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded ||
                                        displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded && !_statisticsViewContext.IsReplayer))
                return;

            // Items of every stat page of the profile's popup are walked as one flat sequence.
            foreach (var statPageItem in hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems))
            {
                // Since && binds tighter than ||, either condition alone skips the item: the hero
                // only gets items that ShowOnHero allows and none in the replayer, and prohibited
                // statistics let through only items flagged to show anyway.
                if (isHero && (!statPageItem.ShowOnHero() || _statisticsViewContext.IsReplayer) ||
                    context.IsStatisticsProhibited && !statPageItem.ShouldBeShownIfStatisticsProhibited)
                    continue;

                // Items without display options are added for every player that passed the filters
                // above.
                if (statPageItem.DisplayOptions != null)
                {
                    // At hand start, marked by either the data or the hand, only the start rules
                    // are checked; later the initial rules must hit and, when display data exists,
                    // the dynamic rules too.
                    if (hudData.IsInitialHandState || hudData.Hand.IsInInitialState)
                    {
                        // The player's hand count, the negated IsReg flag, game type stats and the
                        // content filter id (0 when the item has none) feed the check.
                        if (!DisplayOptionsHelper.HitsOnHandStart(hudData.Hand, player, hudData.PlayerOnPrefferedSeat,
                                statPageItem.DisplayOptions, data.HandsCount, !data.IsReg, data.GameTypeStatData,
                                statPageItem.ContentFilterId ?? 0))
                            continue;
                    }
                    else
                    {
                        if (!DisplayOptionsHelper.HitsInitialOptions(hudData.Hand, player, hudData.PlayerOnPrefferedSeat,
                                statPageItem.DisplayOptions, data.HandsCount, !data.IsReg, data.GameTypeStatData,
                                statPageItem.ContentFilterId ?? 0))
                            continue;

                        // Without display data the dynamic rules are not checked and the item
                        // stays.
                        if (displayData != null && !DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions, displayData))
                            continue;
                    }
                }

                // Adding also computes the item's position; it adds nothing when the table area is
                // null.
                AddStatPageItem(statPageItem, player, hudData, data, context);
            }
        }

        /// <summary>
        /// Runs the constructor as a task from TaskFactory.StartNew and awaits it, so building all
        /// children does not block the caller; the object is returned only once construction has
        /// finished.
        /// </summary>
        public static async Task<HudViewLogical> InitAsync(
            HudData hudData,
            HudTableArea hudArea,
            ISwitchProfileDialogObserver iSwitchProfileDialogObserver
        ) {
            var hudViewLogical = await System.Threading.Tasks.Task<HudViewLogical>.Factory.StartNew(
                () => new HudViewLogical(hudData, hudArea, iSwitchProfileDialogObserver)
            );
            return hudViewLogical;
        }
        
        /// <summary>
        /// For each visible hud element (player or popup) we want to know, do we need to ReDraw it, or Update it
        /// This is decided here because we have _previousData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(HudData hudData)
        {
            // The null check throws before EnterMethod, so no log entry is opened for a call with
            // null data.
            if (hudData == null) {
                throw new ArgumentNullException("hudData");
            }

            // Paired with LeaveMethod at the end, which still runs when an exception is caught
            // below.
            _log.EnterMethod("HudViewLogical.Update");

            try {
                // The shift must come first: every comparison below reads the old state from
                // _previousData and the new one from _data.
                _previousData = _data;
                _data = hudData;
                hudData.LogPlayerDynamicDisplayDatas(_log);

                // For each player with display data: publish changes, hide or collapse items after
                // a fold, and in the replayer bring items back for players still in the hand.
                foreach (var displayData in hudData.PlayerDynamicDisplayDatas) {
                    var isHero = displayData.Player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;

                    // When the old state was the hand's initial state no previous entry is used,
                    // so every player counts as changed on the first update after hand start.
                    var previousDisplayData =
                        _previousData.IsInitialHandState
                            ? null
                            : _previousData.PlayerDynamicDisplayDatas?.FirstOrDefault(
                                x => object.Equals(x.Player.Nickname,
                                    displayData.Player.Nickname));

                    
                    // A player counts as changed when there is no previous entry or Equals reports
                    // a difference. The tree is adjusted before publishing, so subscribers see the
                    // event after items were removed or added.
                    if (!_statisticsViewContext.IsRestrictionsApplied && _statisticsViewContext.IsDynamicHudEnabled) {
                        if (previousDisplayData == null || !displayData.Equals(previousDisplayData)) {
                            OnDynamicDisplayDataChanged(displayData);
                            DisplayDataChangedEventAggregator.Publish(displayData);
                        }
                    }

                    if (!_statisticsViewContext.IsStatisticsProhibited) {
                        // Fold hiding applies to hands that are neither live nor live unverified,
                        // and to live hands only when the hand has a hero.
                        if (!_data.Hand.IsLive && !_data.Hand.IsLiveUnverified || _data.Hand.HasHero) {
                            // Same hiding rule as in AddPlayersStatPageItems: the player folded
                            // with hiding on, or the hero folded with that hiding on outside the
                            // replayer.
                            if (displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded ||
                                displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded &&
                                !_statisticsViewContext.IsReplayer
                            ) {
                                // ToList takes a copy first because Children is changed inside the
                                // loop.
                                var childrenToHide =
                                    Children.OfType<StatPageItemViewLogical>()
                                        .Where(x => x.Player.Equals(displayData.Player))
                                        .ToList();
                                foreach (var child in childrenToHide) {
                                    // A stats table with cells meant to stay after a fold is only
                                    // collapsed through OnPlayerFolded; every other child of the
                                    // player is removed.
                                    if (child.FirstChild is StatsTableViewLogical statsTableViewLogical) {
                                        if (statsTableViewLogical.HasCellsToShowAfterFold()) {
                                            statsTableViewLogical.OnPlayerFolded();
                                        }
                                        else {
                                            Children.Remove(child);
                                        }
                                    }
                                    else {
                                        Children.Remove(child);
                                    }
                                }

                                // A redraw is requested when any child matched, even if it was
                                // only collapsed.
                                if (childrenToHide.Count > 0) {
                                    RequiresUpdate = true;
                                }
                            }
                        }
                    }

                    // In the replayer with fold hiding on, a player who is not folded gets missing
                    // items added and collapsed tables rolled back.
                    if (_statisticsViewContext.IsReplayer && !displayData.IsFolded &&
                        ConfigHudGeneral.I.HideHudIfFolded
                    ) {
                        // Reuses the context of an existing item of the player, which keeps any
                        // alias key swap done by HandleTableStatsModeSwitch, and clones the
                        // template only when the player has no item.
                        var context =
                            FindStatisticsViewDataFromHud(displayData.Player) ??
                                _statisticsViewContext.Clone().WithPlayer(displayData.Player)
                                    .TableStatsMode(hudData.IsInTableStatsMode(displayData.Player.Nickname));

                        var data = GetStatisticsViewData(hudData.Hand.FindPlayer(displayData.Player.Nickname), hudData,
                            context.IsTableStatsMode);

                        // Same flattening of the profile's stat pages as in the constructor.
                        var needToAddContent = hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems)
                            .ToList();
                        foreach (var statPageItem in needToAddContent) {
                            // Inside this block IsReplayer is true, so for the hero every item is
                            // skipped.
                            if (isHero && (!statPageItem.ShowOnHero() || _statisticsViewContext.IsReplayer) ||
                                context.IsStatisticsProhibited && !statPageItem.ShouldBeShownIfStatisticsProhibited)
                                continue;

                            if (statPageItem.DisplayOptions != null) {
                                // Only the hand's own initial state is checked here, not the
                                // data's IsInitialHandState flag.
                                if (hudData.Hand.IsInInitialState) {
                                    if (!DisplayOptionsHelper.HitsOnHandStart(
                                            hudData.Hand,
                                            data.PlayerInHand,
                                            hudData.PlayerOnPrefferedSeat,
                                            statPageItem.DisplayOptions,
                                            data.HandsCount,
                                            !data.IsReg,
                                            data.GameTypeStatData,
                                            statPageItem.ContentFilterId ?? 0
                                        ))
                                        continue;
                                }
                                else {
                                    if (!DisplayOptionsHelper.HitsInitialOptions(
                                            hudData.Hand,
                                            data.PlayerInHand,
                                            hudData.PlayerOnPrefferedSeat,
                                            statPageItem.DisplayOptions,
                                            data.HandsCount,
                                            !data.IsReg,
                                            data.GameTypeStatData,
                                            statPageItem.ContentFilterId ?? 0
                                        ))
                                        continue;

                                    if (
                                        !DisplayOptionsHelper.HitsDynamicOptions(
                                            statPageItem.DisplayOptions,
                                            hudData.PlayerDynamicDisplayDatas.FirstOrDefault(x =>
                                                x.Player.Equals(displayData.Player))
                                        ))
                                        continue;
                                }
                            }

                            // An existing item is matched by the same StatPageItem reference and
                            // an equal player.
                            var existingItemViewLogical = Children.OfType<StatPageItemViewLogical>().FirstOrDefault(
                                x => x.StatPageItem == statPageItem &&
                                    object.Equals(x.Player, displayData.Player));

                            // A missing item is added and a redraw requested; there is nothing to
                            // roll back for it.
                            if (existingItemViewLogical == null) {
                                AddStatPageItem(statPageItem, data.PlayerInHand, hudData, data, context);
                                RequiresUpdate = true;
                                continue;
                            }

                            // Items whose first child is not a stats table have nothing to roll
                            // back.
                            if (!(existingItemViewLogical.FirstChild is StatsTableViewLogical statsTableView))
                                continue;

                            //If it's not yet collapsed, do nothing
                            if (!statsTableView.HasRemovedCellsDueToPlayerFold)
                                continue;

                            // Restores the cells that were dropped when the player folded.
                            statsTableView.OnPlayerFoldRollback(displayData);
                        }
                    }
                }

                // Runs for every player of the hand, including those without display data.
                foreach (var player in hudData.Hand.Players) {
                    PlayerStacksizeDataChangedEventAggregator.OnStacksizeDataChanged(player, hudData.Hand.Room);
                }

                // Only does work when the log session is on.
                LogVisibleChildrenAndTheirData();
            }
            catch (Exception exception) {
                // Errors are logged and swallowed so one bad update does not break the table's
                // HUD.
                LogSessions.Hud.LogExceptionUnique("in HudViewLogical.Update", exception);
            }

            _log.LeaveMethod("HudViewLogical.Update");
        }

        /// <summary>
        /// Key is the integrated alias's id when the nickname has one in the room, otherwise a key
        /// for the single nickname.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        PlayerAliasKey GetPlayerAliasKeyFromHudData(ParseAndProcess.PlayerInHand playerInHand, Rooms room)
        {
            var alias = AliasHelper.FindIntegratedAlias(playerInHand.Nickname, room);
            return alias is null ? playerInHand.Nickname.ToPlayerAliasKey(room) : new PlayerAliasKey() {AliasId = alias.Id};
        }

        /// <summary>
        /// Create a key from an alias (and its aliasId) or single nickname.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        PlayerAliasKey GetPlayerAliasKeyFromNicknameRoom(NicknameRoom nicknameRoom)
        {
            // Same rule as GetPlayerAliasKeyFromHudData, taking nickname and room from a
            // NicknameRoom.
            var alias = AliasHelper.FindIntegratedAlias(nicknameRoom.Nickname, nicknameRoom.Room);
            if (alias is null) {
                return nicknameRoom.Nickname.ToPlayerAliasKey(nicknameRoom.Room);
            }

            return new PlayerAliasKey() { AliasId = alias.Id };
        }

        /// <summary>
        /// We need this because, we also need to return statisticsViewData for heroes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        StatisticsViewData GetStatisticsViewData(PlayerInHand playerInHand,
            HudData hudData, bool isTableStatsMode, PlayerAliasKey playerAliasKey = default)
        {
            // A default key means the caller gave none, so one is derived from the player and the
            // hand's room.
            if (playerAliasKey.IsDefault()) {
                playerAliasKey = GetPlayerAliasKeyFromHudData(playerInHand, hudData.Hand.Room);
            }

            // In table stats mode stats come from the per-table cache by window handle and zoom
            // flag, with an empty PlayerStatisticsData for the player when nothing is cached;
            // otherwise from the global cache by alias key.
            var playerStatisticsData = isTableStatsMode
                ? _tablesPsdCache.FindPsd(
                    new TablePsdCacheId() { TableHwnd = hudData.TableHwnd, IsZoom = hudData.GameType.IsZoom },
                    playerInHand.Nickname)
                    ?? new PlayerStatisticsData { Player = playerInHand.Nickname.ToNicknameRoom(hudData.Hand.Room), }
                : PsdCacheHelper.GetPsd(playerAliasKey);

            // In table stats mode the view's key is the single player rather than an alias,
            // matching the table-only stats, while notes are still looked up by the alias key.
            return new StatisticsViewData() {
                PlayerAliasKey =
                    isTableStatsMode
                        ? PlayerAliasKey.FromSinglePlayer(playerInHand.Nickname, hudData.Hand.Room)
                        : playerAliasKey,
                Psd = playerStatisticsData,
                HandsCount = playerStatisticsData.GetHandsCount(hudData.Hand.GameTypeOption.Id),
                GameTypeStatData = playerStatisticsData.GetGameTypeDataFull(hudData.Hand.GameTypeOption.Id),
                CurrentHand = hudData.Hand,
                GameTypeOption = hudData.Hand.GameTypeOption,
                NoteGroups = _noteGroups,
                PlayerNotes = PlayerAliasNotesProvider.GetNotes(playerAliasKey),
                FilterIdsWithNotes = PlayerAliasNotesProvider.GetNotes(playerAliasKey).GetFilterIdsWithNotes(),
                PlayerInHand = playerInHand,
                PlayerDynamicDisplayData =
                    hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x =>
                        x.Player.Nickname == playerInHand.Nickname)
            };
        }

        /// <summary>
        /// It will be not initial if we change skin in the middle of the game.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddStatPageItem(
            StatPageItem statPageItem,
            PlayerInHand player,
            HudData hudData,
            StatisticsViewData data,
            StatisticsViewContext context
        ) {
            // The arguments are checked before the table area so a bad call throws even when the
            // area is missing.
            if (statPageItem == null)
                throw new ArgumentNullException("statPageItem");
            if (player == null)
                throw new ArgumentNullException("player");
            if (hudData == null)
                throw new ArgumentNullException("hudData");
            if (hudData.Hand == null)
                throw new ArgumentNullException(String.Format("{0}.{1}", "hudData", "Hand"));

            // Without a table area no position can be computed, so the item is logged and dropped.
            if (_hudArea == null) {
                LogSessions.Hud.LogWarning(
                    $"Failed to add statpageitem \"{statPageItem.Content}\" for player \"{player.Nickname}\"(hand #{hudData.Hand.GameNumber}) because _hudArea (HudTableArea) is null in HudViewLogical.AddStatPageItem");
                return;
            }

            // The seat number is shifted by Offset so the hero appears on the preferred seat and
            // the others follow.
            int nameOffset = SeatNmbHelper.Offset(player.SeatNmb, hudData.Hand.TableSize, Offset);

            // The params tie the position to room, table size, game type, shifted seat and item
            // id; the item keeps them so OnTableSizeChanged can reposition it.
            HudDeltaParams hudDeltaParams = new HudDeltaParams(
                hudData.Hand.Room, hudData.Hand.TableSize, hudData.GameType, nameOffset,
                statPageItem.IdInPage, _statisticsViewContext.IsReplayer);

            var point = HudDeltaHelper.GetPosition(hudDeltaParams, _hudArea.PrescaledClientAreaSize,
                _hudArea.PrescaledGapX, _hudArea.PrescaledGapY);
            AddLogicalChild(new StatPageItemViewLogical(statPageItem, data, context, hudDeltaParams)
                .WithMargin(point.X, point.Y, 0, 0)
                .AlignTopLeft());
        }

        #region Counting showdown pfr and Aggressions

        /// <summary>
        /// Adds the showdown board, when there is one, and a cell for each seat of the last
        /// showdown, each placed through its own delta params.
        /// </summary>
        void FindAndShowShowdownCellsInHud(ShowdownHudInfo info, HudData hudData, HudTableArea hudArea)
        {
            // No seat infos means nothing to show, and the board is skipped as well.
            if (info.SeatInfos == null || info.SeatInfos.Count == 0) {
                return;
            }

            if (!ConfigHudGeneral.I.ShowLastShowdown) {
                //Hide showdown info in case of insufficient setting
                return;
            }

            // The board uses name offset 0 and the showdown board flag, outside the replayer.
            if (info.Board != null) {
                var hudDeltaParams = new HudDeltaParams(
                    hudData.Hand.Room, hudData.Hand.TableSize, hudData.GameType,
                    nameOffset: 0, statPageItemId: Guid.Empty, isReplayer: false, isShowdownBoard: true);

                var point = HudDeltaHelper.GetPosition(hudDeltaParams, hudArea.PrescaledClientAreaSize,
                    _hudArea.PrescaledGapX, _hudArea.PrescaledGapY);
                AddLogicalChild(new ShowdownHudBoardViewLogical(info.Board, _statisticsViewContext, hudDeltaParams)
                    .WithMargin(point.X, point.Y, 0, 0)
                    .AlignTopLeft());
            }

            foreach (var seatInfo in info.SeatInfos) {
                // The seat shift is taken from the configured hero of the showdown's hand against
                // the preferred seat of the current hand's table; 0 when that hand has no
                // configured hero.
                var offset = (info.Hand.HeroPlayerByConfig != null
                    ? info.Hand.HeroPlayerByConfig.SeatNmb - ConfigRooms.I.GetPreferedSeat(hudData.Hand.TableSize,
                        hudData.Hand.Room)
                    : 0);
                var hudDeltaParams = new HudDeltaParams(
                    hudData.Hand.Room, hudData.Hand.TableSize, hudData.GameType,
                    nameOffset: SeatNmbHelper.Offset(seatInfo.SeatNmb, info.Hand.TableSize, offset),
                    statPageItemId: Guid.Empty, isReplayer: false, isShowdownBoard: true);

                var point = HudDeltaHelper.GetPosition(hudDeltaParams, hudArea.PrescaledClientAreaSize,
                    _hudArea.PrescaledGapX, _hudArea.PrescaledGapY);

                // Each seat cell gets the seat number and its seat info, placed with the showdown
                // flag set.
                AddLogicalChild(new ShowdownHudSeatViewLogical(seatInfo.SeatNmb, _statisticsViewContext, hudDeltaParams,
                        seatInfo)
                    .WithMargin(point.X, point.Y, 0, 0)
                    .AlignTopLeft());
            }

        }

        /// <summary>
        /// Adds cells for the new showdown info using the current data and table area, then asks
        /// for a redraw; nothing happens when the setting is off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleShowdownHudInfoChanged(ShowdownHudInfo info)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            if (!ConfigHudGeneral.I.ShowLastShowdown) {
                return;
            }

            FindAndShowShowdownCellsInHud(info, _data, _hudArea);

            RequiresUpdate = true;
        }

        #endregion

        #region Dynamic visuals

        /// <summary>
        /// The only unique whay this element is ditinguisheed from previous entity is stats table's _displayOptions
        /// Also it's removed from logical tree in some cases.
        /// 
        /// We don't exculde success statistics because, we for example, first might not have statistics on villain, 
        /// but after some hands it's now there
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
        {
            // Looked up first because it is needed both for the configured hero check and for the
            // items added below.
            var playerInHand = _data.Hand.FindPlayer(displayData.Player.Nickname);

            // The player on the preferred seat never gets dynamic changes.
            if (_data.PlayerOnPrefferedSeat?.Nickname == displayData.Player.Nickname) {
                return;
            }

            if (_statisticsViewContext.IsStatisticsProhibited) {
                return;
            }

            if (!_statisticsViewContext.IsDynamicHudEnabled) {
                return;
            }
            
            // Reuses an existing item's context of the player, or clones the template with the
            // player and its table stats mode.
            var context = FindStatisticsViewDataFromHud(displayData.Player)
                ?? _statisticsViewContext.Clone().WithPlayer(displayData.Player)
                    .TableStatsMode(_data.IsInTableStatsMode(displayData.Player.Nickname));

            // Items of this player whose display options no longer hit the dynamic rules; ToList
            // lets the loop below remove them from Children.
            var statsTables = Children
                .OfType<StatPageItemViewLogical>().Where(x => x.Player.Equals(displayData.Player) &&
                    x.StatPageItem.DisplayOptions != null &&
                    !DisplayOptionsHelper.HitsDynamicOptions(x.StatPageItem.DisplayOptions, displayData))
                .Cast<FrameworkElementLogical>().ToList(); //To list so we could forEach and remove them

            // A table with cells meant to stay after a fold is collapsed; any other such item is
            // removed. Both are flagged as removed from the visual tree.
            statsTables.ForEach(x => {
                if (x.FirstChild is StatsTableViewLogical statsTableViewLogical &&
                    statsTableViewLogical.HasCellsToShowAfterFold()) {
                    statsTableViewLogical.OnPlayerFolded();
                }
                else {
                    Children.Remove(x);
                }

                x.IsRemovedFromVisualTree = true;
            });

            if (statsTables.Count > 0) {
                RequiresUpdate = true;
            }

            // The hand's configured hero gets no new items, though its items may still have been
            // removed above.
            if (_data.Hand.HeroPlayerByConfig != null && _data.Hand.HeroPlayerByConfig == playerInHand) {
                return;
            }

            // The key is computed once and reused for both the stats lookup and the added items'
            // data.
            var playerAliasKey = GetPlayerAliasKeyFromNicknameRoom(displayData.Player);
            
            var psd = PsdCacheHelper.GetPsd(playerAliasKey);
            // With no cached stats the hand count is 0 and the game type stats are null.
            var handsCount = psd?.GetHandsCount(_data.Hand.GameTypeOption.Id) ?? 0;
            var gameTypeStatData = psd?.GetGameTypeDataFull(_data.Hand.GameTypeOption.Id);

            // An item with display options is checked again when it can miss at start but hit on
            // action, or in the replayer when it hides on fold or fold hiding is on and the player
            // is still in; it must then hit both dynamic and initial rules.
            var needToAddContent = _data.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems)
                .Where(
                    x => {
                        var displayOptions = x.DisplayOptions;
                        bool canBeShown;

                        if (displayOptions != null &&
                            (displayOptions.CanMissOnStartButHitOnAction() ||
                                _statisticsViewContext.IsReplayer &&
                                (displayOptions.HideWhenPlayerFolded ||
                                    ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded))) {
                            canBeShown = DisplayOptionsHelper.HitsDynamicOptions(displayOptions, displayData) &&
                                DisplayOptionsHelper.HitsInitialOptions(
                                    _data.Hand, playerInHand, _data.PlayerOnPrefferedSeat,
                                    displayOptions,
                                    handsCount, !playerInHand.IsReg, gameTypeStatData,
                                    x.ContentFilterId ?? 0);
                        }
                        else {
                            // Items without display options come back only in the replayer, with
                            // fold hiding on and the player not folded.
                            canBeShown = displayOptions == null && _statisticsViewContext.IsReplayer &&
                                ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded;
                        }

                        if (!canBeShown)
                            return false;

                        //Check that it is not shown already
                        return !Children.OfType<StatPageItemViewLogical>().Any(y =>
                            y.StatPageItem.IdInPage == x.IdInPage && y.Player.Equals(displayData.Player));
                    });
            // The query is lazy, so each item's duplicate check also sees the items added earlier
            // in this loop.
            foreach (var statPageItem in needToAddContent) {
                AddStatPageItem(statPageItem, playerInHand, _data,
                    GetStatisticsViewData(playerInHand, _data, context.IsTableStatsMode, playerAliasKey), context);
                RequiresUpdate = true;
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds every item of the nickname with stats from the table cache when table mode is
        /// switched on, or from the global cache when it is switched off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsActivated)
        {
            if (nickname == null) {
                throw new ArgumentNullException(nameof(nickname));
            }

            if (_statisticsViewContext.IsStatisticsProhibited) {
                return;
            }

            //find all widgets with such nickname
            var needToChange = Children
                    .OfType<StatPageItemViewLogical>()
                    .Where(
                        x => x.Player.HasValue && x.Player.Value.Nickname == nickname)
                    .ToList();

            // No items for this nickname means there is nothing to rebuild.
            if (needToChange.Count <= 0) {
                return;
            }

            var playerInHand = _data.Hand.FindPlayer(nickname);

            // A nickname that is not in the current hand is left alone.
            if (playerInHand == null) {
                return;
            }

            foreach (var statPage in needToChange) {
                if (isTableStatsActivated) {
                    //If we activate table stats mode we want to change their contexts. Save already existing contexts for future use
                    if (statPage.Context.PlayerAliasKey != null
                        && statPage.Context.PlayerAliasKey.Value.IsAlias
                        && statPage.Context.Player != null
                    ) {
                        statPage.Context.PlayerAliasKeyBuf = statPage.PlayerAliasKey;
                        statPage.Context.PlayerAliasKey =
                            PlayerAliasKey.FromSinglePlayer(statPage.Context.Player.Value);
                    }
                }
                else {
                    if (statPage.Context.PlayerAliasKeyBuf != null) {
                        statPage.Context.PlayerAliasKey = statPage.Context.PlayerAliasKeyBuf;
                        statPage.Context.PlayerAliasKeyBuf = null;
                    }
                }

                // The old item is removed and a new one built with the same context, so it picks
                // up the fresh stats and a newly computed position.
                RemoveLogicalChild(statPage);

                AddStatPageItem(
                    statPage.StatPageItem, playerInHand, _data,
                    GetStatisticsViewData(playerInHand, hudData: _data, isTableStatsMode: isTableStatsActivated),
                    statPage.Context);
            }

            RequiresUpdate = true;
        }

        /// <summary>
        /// Searches the direct children of every stat page item for the stats table view whose
        /// StatTable == the given table; null when there is none.
        /// </summary>
        public StatsTableViewLogical FindStatsTableViewLogical(StatsTable statsTable)
        {
            return Children.OfType<StatPageItemViewLogical>().SelectMany(x => x.Children).OfType<StatsTableViewLogical>().FirstOrDefault(x => x.StatTable == statsTable);
        }

        /// <summary>
        /// Moves items and the menu to positions recomputed from their stored delta params and the
        /// new area; the root view's margin is copied so the existing view moves without a rebuild.
        /// </summary>
        public void OnTableSizeChanged(HudTableArea hudArea)
        {
            try {
                foreach (var child in Children) {
                    Point newPosition = default;

                    if (child is StatPageItemViewLogical pageViewLog) {
                        newPosition = HudDeltaHelper.GetPosition(pageViewLog.HudDeltaParams,
                            hudArea.PrescaledClientAreaSize,
                            hudArea.PrescaledGapX, hudArea.PrescaledGapY);
                    }
                    else if (child is HudMenuLogical hudMenuLogical) {
                        newPosition = HudDeltaHelper.GetPosition(hudMenuLogical.HudDeltaParams,
                            hudArea.PrescaledClientAreaSize,
                            hudArea.PrescaledGapX, hudArea.PrescaledGapY);
                    }

                    child.Margin = new Thickness(newPosition.X, newPosition.Y, 0, 0);
                    child.RootView.Margin = child.Margin;
                }
            }
            catch (Exception excp) {
                // Errors are logged to the main session and swallowed, leaving the children moved
                // so far where they are.
                LogSessions.Main.LogExceptionUnique("in HudViewLogical.OnTableSizeChanged", excp);
            }
        }

        /// <summary>
        /// Returns the base root view with pixel snapping turned on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            var RootView = base.GetRootView();

            //smooth rendering of text
            RootView.SnapsToDevicePixels = true;

            return RootView;
        }

        /// <summary>
        /// Context of the first existing item of the player, or null; the callers then clone the
        /// template instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        StatisticsViewContext FindStatisticsViewDataFromHud(NicknameRoom player)
        {
            var existingPage = Children.OfType<StatPageItemViewLogical>().FirstOrDefault(x => x.Player.Equals(player));
            return existingPage?.Context;
        }

        /// <summary>
        /// It shouldn't mismatch with actual UI. Only can contain more and log if there is a mismatch
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void LogVisibleChildrenAndTheirData()
        {
            // Returns early when logging is off, so none of the work below is done.
            if (!_log.IsOn()) {
                return;
            }

            // Items are grouped by the title of their alias key, so an alias with several
            // nicknames forms a single group.
            var dictionaryPlayerData = new Dictionary<string, List<StatPageItemViewLogical>>();
            foreach (var child in Children.OfType<StatPageItemViewLogical>()) {
                dictionaryPlayerData.AddOrAddToList(child.PlayerAliasKey.TitleUncachedOrThrow, child);
            }

            var viewerContext = new InspectorViewerContext();
            foreach (var groupedPair in dictionaryPlayerData) {
                viewerContext.StartGroup(groupedPair.Key);
                foreach (var statPage in groupedPair.Value) {
                    viewerContext.AppendKeyValue(statPage.StatPageItem.IdInPage.ToString(),
                        $"Position = {statPage.Margin}, Content = {statPage.StatPageItem.Content}");
                }
            }

            _log.LogCustomContext("Visible StatPageItems", LogEntryType.Text,
                viewerContext);

            // Then logs the cells of the visible stats tables once for each player of the hand.
            _data.Hand.Players.ForEach(LogVisibleChildrenAndTheirData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void LogVisibleChildrenAndTheirData(ParseAndProcess.PlayerInHand player)
        {
            // The viewer context is disposed once its text has been logged.
            using (var dataViewerContext = new DataViewerContext()) {
                // Takes the player's items whose alias key contains the nickname and whose content
                // is a stats table.
                foreach (var child in Children.OfType<StatPageItemViewLogical>().Where(
                             child => child.PlayerAliasKey.ContainsPlayerUncached(player.Nickname) &&
                                 child.StatPageItem.Content is StatsTable)
                 ) {
                    dataViewerContext.AppendLine("*****" + child.StatPageItem.IdInPage + "*******");
                    dataViewerContext.AppendText(
                        child.FirstChild.Cast<StatsTableViewLogical>().GetCellsString());
                    dataViewerContext.AppendLine(" ");
                    dataViewerContext.AppendLine(" ");
                }

                _log.LogCustomContext("VisibleStatsTables[" + player.Nickname + "]", LogEntryType.Text,
                    dataViewerContext);
            }
        }
    }
}
