using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hand plot settings as edited in the hand plot window.
    /// </summary>
    public class ConfigHandPlotViewModel : ViewModelBase<ConfigHandPlot>
    {
        private bool _amountsInBigBlinds;
        private bool _showBetSizings;
        private bool _hideNicknames;
        private bool _showStats;
        private bool _isExpandedView;

        public ConfigHandPlotViewModel(ConfigHandPlot model) : base(model)
        {
        }

        public override void SetModel(ConfigHandPlot model)
        {
            AmountsInBigBlinds = model.AmountsInBigBlinds;
            ShowBetSizings = model.ShowBetSizings;
            HideNicknames = model.HideNicknames;
            ShowStats = model.ShowStats;
            IsExpandedView = model.IsExpandedView;
        }

        public override ConfigHandPlot GetModel(ConfigHandPlot model)
        {
            model.AmountsInBigBlinds = AmountsInBigBlinds;
            model.ShowBetSizings = ShowBetSizings;
            model.HideNicknames = HideNicknames;
            model.ShowStats = ShowStats;
            model.IsExpandedView = IsExpandedView;
            return model;
        }

        public bool AmountsInBigBlinds
        {
            get => _amountsInBigBlinds;
            set { _amountsInBigBlinds = value; RaisePropertyChanged(nameof(AmountsInBigBlinds)); }
        }

        public bool ShowBetSizings
        {
            get => _showBetSizings;
            set { _showBetSizings = value; RaisePropertyChanged(nameof(ShowBetSizings)); }
        }

        public bool HideNicknames
        {
            get => _hideNicknames;
            set { _hideNicknames = value; RaisePropertyChanged(nameof(HideNicknames)); }
        }

        public bool ShowStats
        {
            get => _showStats;
            set { _showStats = value; RaisePropertyChanged(nameof(ShowStats)); }
        }

        public bool IsExpandedView
        {
            get => _isExpandedView;
            set { _isExpandedView = value; RaisePropertyChanged(nameof(IsExpandedView)); }
        }
    }
}
