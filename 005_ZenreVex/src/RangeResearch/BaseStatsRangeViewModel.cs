using System;
using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Editor of a report's base stats ranges: VPIP, PFR, their difference and limp in percents
    /// (0 to 100 when not set) and the hands count (0 to infinity when not set). Changed is raised
    /// on every edit of any range.
    /// </summary>
    public class BaseStatsRangeViewModel : ObservableObject, IRangeChangedObserver
    {
        public BaseStatsRangeViewModel(BaseStatsRange model)
        {
            VpipRange = new RangeViewModel(model.VpipRange, Range.ZeroTo100, this).DisableRightInfinity();
            PfrRange = new RangeViewModel(model.PfrRange, Range.ZeroTo100, this).DisableRightInfinity();
            VpipPfrDifference = new RangeViewModel(model.VpipPfrDifference, Range.ZeroTo100, this).DisableRightInfinity();
            LimpRange = new RangeViewModel(model.LimpRange, Range.ZeroTo100, this).DisableRightInfinity();
            HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInf, this);
        }

        public event Action<BaseStatsRangeViewModel> Changed;

        public RangeViewModel VpipRange { get; }

        public RangeViewModel PfrRange { get; }

        public RangeViewModel VpipPfrDifference { get; }

        public RangeViewModel LimpRange { get; }

        public RangeViewModel HandsRange { get; }

        public void OnRangeChanged(Range range)
        {
            Changed?.Invoke(this);
        }

        public BaseStatsRange GetModel()
        {
            return new BaseStatsRange
            {
                VpipRange = VpipRange.GetModel(),
                PfrRange = PfrRange.GetModel(),
                VpipPfrDifference = VpipPfrDifference.GetModel(),
                LimpRange = LimpRange.GetModel(),
                HandsRange = HandsRange.GetModel()
            };
        }
    }
}
