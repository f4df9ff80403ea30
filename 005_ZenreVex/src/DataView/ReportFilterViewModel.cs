using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Editor of a whole report filter: the hand part, the tournament part and the rebuys range.
    /// GetModel writes the three editors back into Model.
    /// </summary>
    public class ReportFilterViewModel : ViewModelBase<ReportFilter>
    {
        private ReportHandDataFilterViewModel _reportHandDataFilter;
        private TournamentInfoFilterViewModel _tournamentInfoFilter;
        private RangeViewModel _rebuysRange;
        private bool _isReportHandDataFilterVisibble = true;

        public ReportFilterViewModel(ReportFilter model, bool setModel) : base(model, setModel)
        {
        }

        public override void SetModel(ReportFilter model)
        {
            ReportHandDataFilter = new ReportHandDataFilterViewModel(model.ReportHandDataFilter, null);
            TournamentInfoFilter = new TournamentInfoFilterViewModel(model.TournamentInfoFilter, null);
            RebuysRange = new RangeViewModel(model.RebuysRange, null);
        }

        public override ReportFilter GetModel(ReportFilter model)
        {
            model.ReportHandDataFilter = ReportHandDataFilter.GetModel();
            model.TournamentInfoFilter = TournamentInfoFilter.GetModel();
            model.RebuysRange = RebuysRange.GetModel();
            return model;
        }

        public ReportHandDataFilterViewModel ReportHandDataFilter
        {
            get => _reportHandDataFilter;
            set
            {
                _reportHandDataFilter = value;
                RaisePropertyChanged(nameof(ReportHandDataFilter));
            }
        }

        public TournamentInfoFilterViewModel TournamentInfoFilter
        {
            get => _tournamentInfoFilter;
            set
            {
                _tournamentInfoFilter = value;
                RaisePropertyChanged(nameof(TournamentInfoFilter));
            }
        }

        public RangeViewModel RebuysRange
        {
            get => _rebuysRange;
            set
            {
                _rebuysRange = value;
                RaisePropertyChanged(nameof(RebuysRange));
            }
        }

        /// <summary>
        /// Hides the hand part of the editor when the report's values do not come from hands.
        /// </summary>
        public bool IsReportHandDataFilterVisibble
        {
            get => _isReportHandDataFilterVisibble;
            set
            {
                _isReportHandDataFilterVisibble = value;
                RaisePropertyChanged(nameof(IsReportHandDataFilterVisibble));
            }
        }
    }
}
