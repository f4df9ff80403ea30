using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hands counter cell: the number of new hands of the player that hit the counter's filter.
    /// </summary>
    public class HandsCounterViewLogical : FrameworkElementLogical
    {
        private readonly HandsCounterCellContent _handsCounter;
        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;

        public HandsCounterViewLogical(HandsCounterCellContent handsCounter, StatisticsViewData data, StatisticsViewContext context)
        {
            _handsCounter = handsCounter;
            _data = data;
            _context = context;
            VerticalAlignment = handsCounter.VerticalAlignment;
            HorizontalAlignment = handsCounter.HorizontalAlignment;
        }

        public override FrameworkElement GetRootView()
        {
            return SetProperties(new HandsCounterManualView(_handsCounter, _data));
        }
    }
}
