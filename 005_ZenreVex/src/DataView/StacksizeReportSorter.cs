/*
 * Orders winnings report rows by the left end of their stack size Range. Descending swaps the
 * operands, so left ends 10 and 40 compare as -1 ascending and 1 descending.
 */
using Common;
using ZenreVex.Common;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class StacksizeReportSorter : ICustomSorter
    {
        public ListSortDirection SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            var rangeX = x.Cast<WinningsReportRow>().Title.Cast<Range>();
            var rangeY = y.Cast<WinningsReportRow>().Title.Cast<Range>();
            double num = SortDirection == ListSortDirection.Ascending ? rangeX.Left : rangeY.Left;
            return num.CompareTo(SortDirection == ListSortDirection.Ascending ? rangeY.Left : rangeX.Left);
        }
    }
}
