/*
 * Orders winnings report rows by the position stored in each row's title. The straddle row stays
 * first in both directions, and the other positions follow their enum order, reversed when
 * SortDirection is Descending.
 */
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsReportSorter : ICustomSorter, IComparer
    {
        private ListSortDirection _sortDirection = ListSortDirection.Ascending;

        public ListSortDirection SortDirection
        {
            get
            {
                return _sortDirection;
            }
            set
            {
                _sortDirection = value;
            }
        }

        public int Compare(object x, object y)
        {
            Positions handXPos = x.Cast<WinningsReportRow>().Title.Cast<Positions>();
            Positions handYPos = y.Cast<WinningsReportRow>().Title.Cast<Positions>();

            if (handYPos == handXPos)
            {
                return 0;
            }

            // Straddle is checked before the direction, so it sorts ahead of every other position
            // whether ascending or descending.
            if (handXPos == Positions.Straddle)
            {
                return -1;
            }

            if (handYPos == Positions.Straddle)
            {
                return 1;
            }

            return this.SortDirection == ListSortDirection.Ascending ? handXPos > handYPos ? 1 : -1 : handXPos > handYPos ? -1 : 1;
        }
    }
}
