/*
 * Orders WinningsReportRow objects by their Title taken as an integer, and SortDirection picks
 * whether smaller or larger counts come first.
 */
using Common;
using ZenreVex.Common;
using System;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Compare FishCount report rows by fish count
    /// </summary>
    public class FishCountReportSorter : ICustomSorter
    {
        public ListSortDirection SortDirection { get; set; }
        public int Compare(object x, object y)
        {
            int xval = x.Cast<WinningsReportRow>().Title.Cast<int>();
            int yval = y.Cast<WinningsReportRow>().Title.Cast<int>();

            // Descending swaps the operands: titles 2 and 5 give a negative result ascending and a
            // positive one descending.
            if(SortDirection == ListSortDirection.Descending)
                return yval.CompareTo(xval);
            else
                return xval.CompareTo(yval);
        }
    }
}
