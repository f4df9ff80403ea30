using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built range report as shown: its summary and data, and the statistics popup of the
    /// range, where the found players' statistics are shown as one player named after the report.
    /// </summary>
    public class RangeReportResultViewModel : ObservableObject
    {
        private bool _isSelected;
        private bool _isLoaded;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
            _isLoaded = result.Data != null;

            var report = result.Header.Report;

            StatisticsViewContext = new StatisticsViewContext
            {
                IsRangeResearchReport = true,
                RangeReseachReport = report,
                PopupProfile = GetPopupProfile(report)
            };
        }

        /// <summary>
        /// The report's own popup when it has one, else the report's popup profile, else the
        /// default one of range research.
        /// </summary>
        private static PopupProfile GetPopupProfile(RangeReport report) => report.CustomPopup != null
            ? new PopupProfile { Name = report.Name, Popup = report.CustomPopup }
            : report.PopupProfileId.GetEntity<PopupProfile>() ?? ConfigRangeResearch.I.ReportPopupProfileId.GetEntity<PopupProfile>();

        public RangeReportResult Result { get; }

        /// <summary>
        /// How the range's popup is opened; another popup profile chosen in the popup is set on
        /// it before the popup reopens.
        /// </summary>
        public StatisticsViewContext StatisticsViewContext { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// False when the data must be read again from the database before it is shown.
        /// </summary>
        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                _isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        /// <summary>
        /// Reads the stored data of the report when it is not loaded.
        /// </summary>
        public void Load()
        {
            if (IsLoaded)
                return;

            Result.Data = Workflow.Get<IRangeResearchDbService>().GetReportData(Result.Header.Report.Id);
            // The report's own popup may have changed since the popup was last opened.
            StatisticsViewContext.PopupProfile = GetPopupProfile(Result.Header.Report);
            IsLoaded = true;
        }

        /// <summary>
        /// Opens the range's statistics in a popup window of its own with the given context.
        /// Switching the popup profile there reopens it (see RangeReportDetachedSwitchDialogObserver).
        /// Returns null when there is no data or no popup profile.
        /// </summary>
        public Window OpenPopupDetached(StatisticsViewContext context)
        {
            Load();

            if (Result.Data == null)
                return null;

            var report = Result.Header.Report;
            var gameType = ConfigGameTypes.I.FindGameType(Result.Data.GameTypeOptionId);
            var player = new NicknameRoom { Nickname = report.Name, Room = report.Room ?? Rooms.Unknown };

            var psd = new PlayerStatisticsData { Player = player, TotalHandsCount = Result.Data.Stats?.HandsCount ?? 0 };
            if (Result.Data.Stats != null)
                psd.GameTypeDatas.Add(Result.Data.GameTypeOptionId, Result.Data.Stats);

            var observer = new RangeReportDetachedSwitchDialogObserver { RangeReportResultViewModel = this };
            context.IsAttachedRangeReseachReport = false;
            context.ISwitchProfileDialogObserver = observer;

            observer.PopupWindow = StatisticsPopupService.ShowMainPopup(PlayerAliasKey.FromSinglePlayer(player), gameType, context, null, psd);

            return observer.PopupWindow;
        }
    }
}
