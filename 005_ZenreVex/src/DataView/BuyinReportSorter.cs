/*
 * Orders tournament-winnings rows by the total buy-in of their BuyinRake title. SortDirection
 * chooses ascending or descending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZenreVex.Poker;
using Common;
using ZenreVex.Common;
namespace ZenreVex.DataView
{
    public class BuyinReportSorter : ICustomSorter, IComparer
    {
        private ListSortDirection _sortDirection;

        #region Comparer<BuyInRake> Members

        public int Compare(object x, object y)
        {
            var titleX = ((TournamentWinningsRow)x).Title.Cast<BuyinRake>();
            var titleY = ((TournamentWinningsRow)y).Title.Cast<BuyinRake>();

            var buyInX = titleX.BuyInTotal;
            var buyInY = titleY.BuyInTotal;

            // A missing total counts as 0, so undefined buy-ins sort together with zero-cost
            // entries. Multiplying by -1 reverses the order, so totals 5 and 11 give -1 ascending
            // and 1 descending.
            return (buyInX.HasValue ? buyInX.Value : 0).CompareTo(buyInY.HasValue ? buyInY.Value : 0) * (_sortDirection == ListSortDirection.Ascending ? 1 : -1);
        }

        #endregion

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
    }
}
