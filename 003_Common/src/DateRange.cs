/*
 * Holds a start and end time and tests whether a moment or another range falls within it, counting
 * both ends as inside.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Common
{
    public partial class DateRange
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public TimeSpan TimeSpan => EndDate - StartDate;

        public DateRange()
        {
        }

        public DateRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        #region Public

        public bool Contains(DateTime date)
        {
            return StartDate <= date && date <= EndDate;
        }

        /// <summary>
        /// Two ranges overlap when either one contains an endpoint of the other: for 1–5 and 3–9,
        /// the second check finds 3 inside 1–5; ranges that touch at one instant, like 1–5 and 5–7,
        /// also count.
        /// </summary>
        public bool Intersects(DateRange other)
        {
            if (other.Contains(StartDate)) return true;
            if (Contains(other.StartDate)) return true;
            if (other.Contains(EndDate)) return true;
            return Contains(other.EndDate);
        }

        public bool Intersects(DateTime dateStart, DateTime dateEnd)
        {
            var otherRange = new DateRange(dateStart, dateEnd);
            return Intersects(otherRange);
        }

        #endregion

    }
}
