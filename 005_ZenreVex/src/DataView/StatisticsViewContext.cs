/*
 * Carries the flags, profiles, player identity and message aggregators that describe where and how
 * a statistics view is shown, whether as a HUD, a popup, a replayer or a range research report.
 * Callers set it up with fluent setters that change this instance and return it. Variants are made
 * through Clone, which copies field by field and shares every reference. Two values are computed
 * lazily and cached per instance: the note groups of the profiles' popups, and the set of
 * purchased pack ids.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Контекст основной статы, т.е. Hud, открытая из PlayerList или проигрывателя стол
    /// </summary>
    public class StatisticsViewContext : ICloneable<StatisticsViewContext>
    {
        #region runtime states

        public HudViewLogical HudViewLogical;

        public PlayerAliasKey? PlayerAliasKey;
        public PlayerAliasKey? PlayerAliasKeyBuf;
        public NicknameRoom? Player;
        public TableHudManager TableHudManager;
        public bool IsHud;
        public bool IsMainPopup;
        public bool IsAssignedPopup;
        public bool IsStatsPopup;
        public bool IsOpenedFromPlayersList;
        private bool _isRangeResearchSingleStatReport;

        public bool IsRangeResearchSingleStatReport
        {
            get => _isRangeResearchSingleStatReport;
            set => _isRangeResearchSingleStatReport = value;
        }

        private bool _isRangeResearchReport;

        public bool IsRangeResearchReport
        {
            get => _isRangeResearchReport;
            set => _isRangeResearchReport = value;
        }

        private bool _isAttachedRangeResearchReport;

        public bool IsAttachedRangeReseachReport
        {
            get => _isAttachedRangeResearchReport;
            set => _isAttachedRangeResearchReport = value;
        }

        public HudProfile HudProfile;
        public PopupProfile PopupProfile;
        public bool IsEditorsPreview;
        public bool IsInnerPopup;
        public bool IsReplayer;
        public bool IsAnonimousTable;
        public bool IsHudOnHero;
        public bool IsPopupProfilePreview;
        public bool IsDynamicHudEnabled;
        public bool IsPositionalHudEnabled;
        public RangeReport RangeReseachReport;

        public Filter RangeResearchReportCustomFilter
        {
            get
            {
                // Both checks matter. RangeReseachReport is read only when IsRangeResearchReport
                // is true, and a report that is not a custom filter report yields null.
                if (!IsRangeResearchReport || !RangeReseachReport.IsCustomFilterReport)
                    return null;
                return RangeReseachReport.CustomFilter;
            }
        }

        #endregion

        public bool IsLive;
        public bool IsHerosStatistics;
        public bool IsTableStatsMode;
        public PlayerStatisticsData TablePsd;
        public ISwitchProfileDialogObserver ISwitchProfileDialogObserver;

        public bool IsHerosStatisticsMode;

        public NicknameRoom HeroPlayer;

        public byte HeroId;

        public bool IsRestrictionsApplied;
        public bool IsStatisticsProhibited;
        public bool IsPreflopChartsRestricted = false;

        // Агрегаторы сообщений
        public FiltersDataChangedEventAggregator FilterStatDataEventAggregator;
        public DisplayDataChangedEventAggregator DisplayDataEventAggregator;
        public PlayerBadgeActivatedEventAggregator BadgeActivatedEventAggregator;
        public PlayerBadgeDeactivatedEventAggregator BadgeDeactivatedEventAggregator;
        public ExpressionStatChangedEventAggregator ExpressionEventAggregator;

        public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;

        public PlayerInHand PlayerOnPrefferedSeat; // Игрок на предпочтительном месте

        /// <summary>
        /// Null means the set is not loaded yet; IsPackPurchased fills it.
        /// </summary>
        private HashSet<string> _iMARUPacksNamesPurchased = null;

        private List<NoteGroup> _noteGroups;
        /// <summary>
        /// Built once, on first access, from the profiles' popups. Later changes to HudProfile or
        /// PopupProfile do not refresh it.
        /// </summary>
        public List<NoteGroup> NoteGroups => _noteGroups ?? (_noteGroups = GetNoteGroups().ToList());

        public IEnumerable<Popup> GetPopupsFromProfiles()
        {
            // The two profiles are captured when the method is called, HudProfile first. A missing
            // profile, or a profile without a popup, is skipped on enumeration, so the result
            // holds zero, one or two popups.
            var popups = new List<IHasPopup> { HudProfile, PopupProfile }.Where(x => x != null)
                .Select(x => x.Popup)
                .Where(x => x != null);

            return popups;
        }

        private IEnumerable<NoteGroup> GetNoteGroups()
            => GetPopupsFromProfiles()
                .SelectMany(x => x.GetAllNotesContainersDistinct())
                .Select(x => x.NoteGroup);


        /// <summary>
        /// Each action runs in order on the new copy and never on this instance. For example,
        /// Clone(c =&gt; c.IsHud = false) gives a non-HUD copy while the original keeps its IsHud
        /// value.
        /// </summary>
        public StatisticsViewContext Clone(params System.Action<StatisticsViewContext>[] actions)
        {
            var t = Clone();
            foreach (var a in actions)
                a(t);

            return t;
        }

        public StatisticsViewContext Clone()
        {
            // The copy is shallow, so profiles, aggregators, the report and the HUD manager are
            // shared with the original. Fields not named here, such as PlayerAliasKeyBuf,
            // IsOpenedFromPlayersList, the attached report flag and TablePsd, keep their defaults
            // in the copy. The note group and pack caches are rebuilt on first use. A new field
            // needs a line here if copies should keep it.
            return new StatisticsViewContext
                   {
                       HudViewLogical = HudViewLogical,
                       TableHudManager = TableHudManager,
                       IsHud = IsHud,
                       IsRangeResearchReport = IsRangeResearchReport,
                       IsRangeResearchSingleStatReport = IsRangeResearchSingleStatReport,
                       IsMainPopup = IsMainPopup,
                       IsStatsPopup = IsStatsPopup,
                       HudProfile = HudProfile,
                       PopupProfile = PopupProfile,
                       IsEditorsPreview = IsEditorsPreview,
                       FilterStatDataEventAggregator = FilterStatDataEventAggregator,
                       DisplayDataEventAggregator = DisplayDataEventAggregator,
                       BadgeDeactivatedEventAggregator = BadgeDeactivatedEventAggregator,
                       BadgeActivatedEventAggregator = BadgeActivatedEventAggregator,
                       ExpressionEventAggregator = ExpressionEventAggregator,
                       PlayerOnPrefferedSeat = PlayerOnPrefferedSeat,
                       IsRestrictionsApplied = IsRestrictionsApplied,
                       IsStatisticsProhibited = IsStatisticsProhibited,
                       IsInnerPopup = IsInnerPopup,
                       IsHerosStatisticsMode = IsHerosStatisticsMode,
                       HeroPlayer = HeroPlayer,
                       HeroId = HeroId,
                       ISwitchProfileDialogObserver = ISwitchProfileDialogObserver,
                       IsTableStatsMode = IsTableStatsMode,
                       PlayerAliasKey = PlayerAliasKey,
                       Player = Player,
                       IsAnonimousTable = IsAnonimousTable,
                       IsHudOnHero = IsHudOnHero,
                       IsPopupProfilePreview = IsPopupProfilePreview,
                       IsHerosStatistics = IsHerosStatistics,
                       RangeReseachReport = RangeReseachReport,
                       IsReplayer = IsReplayer,
                       IsLive = IsLive,
                       IsAssignedPopup = IsAssignedPopup,
                       IsPreflopChartsRestricted = IsPreflopChartsRestricted,
                       PlayerStacksizeDataChangedEventAggregator = PlayerStacksizeDataChangedEventAggregator,
                       IsDynamicHudEnabled = IsDynamicHudEnabled,
                       IsPositionalHudEnabled = IsPositionalHudEnabled
                   };
        }

        public bool IsPackPurchased(string packId)
        {
            // The lookup runs while the cache is null. If there is no license answer or no pack
            // info, the cache stays null, the next call tries again, and the method returns false.
            if (_iMARUPacksNamesPurchased == null)
                _iMARUPacksNamesPurchased = LicenseProvider.LicenseInfoAnswer?.PurchasedPacksInfo(LicenseProvider.Decryptor)?.GetActivePacksIds().ToHashSet();

            return _iMARUPacksNamesPurchased?.Contains(packId) ?? false;
        }

        public StatisticsViewContext TableStatsMode(bool toActivate = true)
        {
            // Changes this instance and returns it, so it can be chained after Clone(). The
            // default argument turns the mode on.
            IsTableStatsMode = toActivate;
            return this;
        }

        public StatisticsViewContext WithPlayerAliasKey(PlayerAliasKey? player)
        {
            // Setting the key also recomputes IsHerosStatistics. It is true only for a non-alias
            // key whose single player's nickname and room are configured as a hero; a null or
            // alias key gives false.
            PlayerAliasKey = player;

            IsHerosStatistics = player != null && !player.Value.IsAlias
                                               && ConfigHeronames.I.IsHero(
                                                   player.Value.SinglePlayer.Nickname,
                                                   player.Value.SinglePlayer.Room);

            return this;
        }

        public StatisticsViewContext WithPlayer(NicknameRoom player)
        {
            // Sets Player only; unlike WithPlayerAliasKey, it leaves IsHerosStatistics unchanged.
            Player = player;
            return this;
        }

        public StatisticsViewContext HudOnHero(bool value = true)
        {
            IsHudOnHero = value;
            return this;
        }
    }
}
