using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Edits the cash filter of the players list; Apply and Reset hand the resulting filter to
    /// FilterRequested.
    /// </summary>
    public class PlayersCashFilterViewModel : ObservableObject
    {
        public event Action<PlayersCashFilter> FilterRequested = delegate { };

        private RangeViewModel _handsRange;
        private RangeViewModel _vpipRange;
        private RangeViewModel _pfrRange;
        private RangeViewModel _wonRange;
        private RangeViewModel _wonEvRange;
        private RangeViewModel _winRateRange;
        private RangeViewModel _evWinRateRange;
        private RangeViewModel _wonFromHeroRange;

        public PlayersCashFilterViewModel(PlayersCashFilter filter)
        {
            SetModel(filter ?? new PlayersCashFilter());
        }

        public RangeViewModel HandsRange { get => _handsRange; set { _handsRange = value; RaisePropertyChanged(); } }
        public RangeViewModel VpipRange { get => _vpipRange; set { _vpipRange = value; RaisePropertyChanged(); } }
        public RangeViewModel PfrRange { get => _pfrRange; set { _pfrRange = value; RaisePropertyChanged(); } }
        public RangeViewModel WonRange { get => _wonRange; set { _wonRange = value; RaisePropertyChanged(); } }
        public RangeViewModel WonEvRange { get => _wonEvRange; set { _wonEvRange = value; RaisePropertyChanged(); } }
        public RangeViewModel WinRateRange { get => _winRateRange; set { _winRateRange = value; RaisePropertyChanged(); } }
        public RangeViewModel EvWinRateRange { get => _evWinRateRange; set { _evWinRateRange = value; RaisePropertyChanged(); } }
        public RangeViewModel WonFromHeroRange { get => _wonFromHeroRange; set { _wonFromHeroRange = value; RaisePropertyChanged(); } }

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
            SetModel(new PlayersCashFilter());
            FilterRequested(GetModel());
        }

        public PlayersCashFilter GetModel()
        {
            return new PlayersCashFilter
            {
                HandsRange = HandsRange.GetModel(),
                VpipRange = VpipRange.GetModel(),
                PfrRange = PfrRange.GetModel(),
                WonRange = WonRange.GetModel(),
                WonEvRange = WonEvRange.GetModel(),
                WinRateRange = WinRateRange.GetModel(),
                EvWinRateRange = EvWinRateRange.GetModel(),
                WonFromHeroRange = WonFromHeroRange.GetModel()
            };
        }

        private void SetModel(PlayersCashFilter filter)
        {
            var def = new PlayersCashFilter();
            HandsRange = new RangeViewModel(filter.HandsRange, def.HandsRange);
            VpipRange = new RangeViewModel(filter.VpipRange, def.VpipRange);
            PfrRange = new RangeViewModel(filter.PfrRange, def.PfrRange);
            WonRange = new RangeViewModel(filter.WonRange, def.WonRange);
            WonEvRange = new RangeViewModel(filter.WonEvRange, def.WonEvRange);
            WinRateRange = new RangeViewModel(filter.WinRateRange, def.WinRateRange);
            EvWinRateRange = new RangeViewModel(filter.EvWinRateRange, def.EvWinRateRange);
            WonFromHeroRange = new RangeViewModel(filter.WonFromHeroRange, def.WonFromHeroRange);
        }
    }
}
