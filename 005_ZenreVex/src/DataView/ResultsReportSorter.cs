/*
 * Orders winnings report rows by their ReportGameType title. The keys are checked in turn: big
 * blind amount, table size, then the NoLimit, PotLimit, Limit, Zoom and Cap flags, and the first
 * key that differs decides. For the flags, a row with the flag set counts as larger. SortDirection
 * flips the sign: with BBAmount 2 against 1, Compare gives 1 ascending and -1 descending. Rows
 * equal on every key give 0.
 */
using Common;
using ZenreVex.Common;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class ResultsReportSorter : ICustomSorter
    {
        public ListSortDirection SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            var reportGameTypeX = x.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();
            var reportGameTypeY = y.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();

            // c is the result returned when x ranks higher; -c is returned when y does.
            var c = SortDirection == ListSortDirection.Ascending ? 1 : -1;

            if (reportGameTypeX.BBAmount != reportGameTypeY.BBAmount)
            {
                if (reportGameTypeX.BBAmount > reportGameTypeY.BBAmount)
                {
                    return c;
                }
                return -c;
            }

            if (reportGameTypeX.TableSize != reportGameTypeY.TableSize)
            {
                if (reportGameTypeX.TableSize > reportGameTypeY.TableSize)
                {
                    return c;
                }
                return -c;
            }

            if (reportGameTypeX.IsNoLimit != reportGameTypeY.IsNoLimit)
            {
                if (reportGameTypeX.IsNoLimit)
                {
                    return c;
                }
                return -c;
            }

            if (reportGameTypeX.IsPotLimit != reportGameTypeY.IsPotLimit)
            {
                if (reportGameTypeX.IsPotLimit)
                {
                    return c;
                }
                return -c;
            }

            if (reportGameTypeX.IsLimit != reportGameTypeY.IsLimit)
            {
                if (reportGameTypeX.IsLimit)
                {
                    return c;
                }
                return -c;
            }

            if (reportGameTypeX.IsZoom != reportGameTypeY.IsZoom)
            {
                if (reportGameTypeX.IsZoom)
                {
                    return c;
                }
                return -c;
            }

            if (reportGameTypeX.IsCap != reportGameTypeY.IsCap)
            {
                if (reportGameTypeX.IsCap)
                {
                    return c;
                }
                return -c;
            }

            return 0;
        }
    }
}
