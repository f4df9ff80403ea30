using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex
{
    public static class StatRangesHelper
    {
        /// <summary>
        /// A stat hits the range when it has at least the range's minimum of opportunities and a
        /// value inside the range; a stat without a value (no opportunities) misses.
        /// </summary>
        public static bool HitsStatsRange(FilterStatRange statRange, StatValue statValue)
        {
            if (statValue == null || statValue.Value == null)
                return false;

            if (statValue.Opps < statRange.MinOpportuniesCount)
                return false;

            return statRange.Range.Contains(statValue.Value.Value, 0.001);
        }
    }
}
