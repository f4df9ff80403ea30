/*
 * Sorts report rows by tournament type, with SortDirection choosing the order. It accepts both
 * tournament-winnings rows, whose title holds a TournamentType, and last-tournaments rows, which
 * carry a Type, so one comparer serves both reports.
 */
using System;
using Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZenreVex.Poker;
using ZenreVex.DataModel;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class TournamentTypeSorter : ICustomSorter, IComparer
    {
        private ListSortDirection _sortDirection;

        #region IComparer<TournamentType> Members

        public int Compare(object x, object y)
        {
            // Any object that is not a TournamentWinningsRow is cast to LastTournamentsReportRow,
            // so a row of any other type throws an InvalidCastException.
            var typeX = x is TournamentWinningsRow ?
                ((TournamentWinningsRow)x).Title.Cast<TournamentType>() :
                ((LastTournamentsReportRow)x).Type;

            var typeY = y is TournamentWinningsRow ?
                ((TournamentWinningsRow)y).Title.Cast<TournamentType>() :
                ((LastTournamentsReportRow)y).Type;

            // Descending order swaps the operands instead of negating the result, and both orders
            // rely on TournamentType's own CompareTo.
            if (SortDirection == ListSortDirection.Ascending)
            {
                return typeX.CompareTo(typeY);
            }
            else
            {
                return typeY.CompareTo(typeX);
            }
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
