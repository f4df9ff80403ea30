using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Edits the tournament filter of the players list; Apply and Reset hand the resulting filter to
    /// FilterRequested.
    /// </summary>
    public class PlayersTournamentsFilterViewModel : ObservableObject
    {
        public event Action<PlayersTournametnsFilter> FilterRequested = delegate { };

        private RangeViewModel _handsRange;
        private RangeViewModel _vpipRange;
        private RangeViewModel _pfrRange;
        private RangeViewModel _wonRange;
        private RangeViewModel _roiRange;
        private RangeViewModel _tournamentsCountRange;

        public PlayersTournamentsFilterViewModel(PlayersTournametnsFilter filter)
        {
            SetModel(filter ?? new PlayersTournametnsFilter());
        }

        public RangeViewModel HandsRange { get => _handsRange; set { _handsRange = value; RaisePropertyChanged(); } }
        public RangeViewModel VpipRange { get => _vpipRange; set { _vpipRange = value; RaisePropertyChanged(); } }
        public RangeViewModel PfrRange { get => _pfrRange; set { _pfrRange = value; RaisePropertyChanged(); } }
        public RangeViewModel WonRange { get => _wonRange; set { _wonRange = value; RaisePropertyChanged(); } }
        public RangeViewModel RoiRange { get => _roiRange; set { _roiRange = value; RaisePropertyChanged(); } }
        public RangeViewModel TournamentsCountRange { get => _tournamentsCountRange; set { _tournamentsCountRange = value; RaisePropertyChanged(); } }

        public ICommand ApplyCommand => new RelayCommand(ApplyExecute);

        public ICommand ResetCommand => new RelayCommand(ResetExecute);

        public void ApplyExecute()
        {
            FilterRequested(GetModel());
        }

        /// <summary>
        /// Puts every range back to its default and requests the default filter.
        /// </summary>
        public void ResetExecute()
        {
            SetModel(new PlayersTournametnsFilter());
            FilterRequested(GetModel());
        }

        public PlayersTournametnsFilter GetModel()
        {
            return new PlayersTournametnsFilter
            {
                HandsRange = HandsRange.GetModel(),
                VpipRange = VpipRange.GetModel(),
                PfrRange = PfrRange.GetModel(),
                WonRange = WonRange.GetModel(),
                RoiRange = RoiRange.GetModel(),
                TournamentsCountRange = TournamentsCountRange.GetModel()
            };
        }

        private void SetModel(PlayersTournametnsFilter filter)
        {
            var def = new PlayersTournametnsFilter();
            HandsRange = new RangeViewModel(filter.HandsRange, def.HandsRange);
            VpipRange = new RangeViewModel(filter.VpipRange, def.VpipRange);
            PfrRange = new RangeViewModel(filter.PfrRange, def.PfrRange);
            WonRange = new RangeViewModel(filter.WonRange, def.WonRange);
            RoiRange = new RangeViewModel(filter.RoiRange, def.RoiRange);
            TournamentsCountRange = new RangeViewModel(filter.TournamentsCountRange, def.TournamentsCountRange);
        }
    }
}
