/*
 * Formats a stack size Range as row text: 20 to 40 gives "20-40 bb", and an infinite right end
 * gives "20+ bb".
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class StacksizeReportRowTitleConverter : IReportRowTitleConverter
    {
        public string Convert(object rowTitle)
        {
            var range = (Range)rowTitle;
            return $"{range.Left}{(double.IsPositiveInfinity(range.Right) ? "+" : $"-{range.Right}" )} bb";
        }

        public bool CanConvert(object rowTitle)
        {
            return rowTitle is Range;
        }
    }
}
