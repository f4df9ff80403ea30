/*
 * Turns a saved report-period choice into a concrete DateRange and tests dates against it.
 * GetDateRange builds the range from the local clock at call time, so the same settings give a
 * different range on each call. Hits and Intersects rebuild the range on every call. When no
 * selection flag is set the range is null, and both treat that as matching everything.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ReportDateRange : IEquatable<ReportDateRange>
    {
        [ProtoMember(1)]
        public bool AllTime { get; set; }
        [ProtoMember(2)]
        public bool Today { get; set; }
        [ProtoMember(3)]
        public bool Yesterday { get; set; }
        [ProtoMember(4)]
        public bool ThisWeek  { get; set; }
        [ProtoMember(5)]
        public bool LastWeek { get; set; }
        [ProtoMember(6)]
        public bool ThisMonth { get; set; }
        [ProtoMember(7)]
        public bool LastMonth { get; set; }
        [ProtoMember(8)]
        public bool ThisYear { get; set; }
        [ProtoMember(9)]
        public bool LastYear { get; set; }
        [ProtoMember(10)]
        public bool IsLastHoursSelected { get; set; }
        [ProtoMember(11)]
        public bool IsLastDaysSelected { get; set; }
        [ProtoMember(12)]
        public bool IsSpecificDatesSelected { get; set; }
        [ProtoMember(13)]
        public int LastHoursCount { get; set; }
        [ProtoMember(14)]
        public int LastDaysCount { get; set; }
        [ProtoMember(15)]
        public DateTime DateStarts { get; set; }
        [ProtoMember(16)]
        public DateTime DateEnds { get; set; }

        /// <summary>
        /// A null range means no flag is set, so every date passes.
        /// </summary>
        public bool Hits(DateTime date)
        {
            DateRange dateRange = GetDateRange();
            return dateRange?.Contains(date) ?? true;
        }

        /// <summary>
        /// The span counts as overlapping only when its start or its end falls inside the selected
        /// range; with no range it always counts.
        /// </summary>
        public bool Intersects(DateTime dateStart, DateTime dateEnd)
        {
            DateRange dateRange = GetDateRange();

            if (dateRange != null)
            {
                return dateRange.Contains(dateStart) || dateRange.Contains(dateEnd);
            }

            return true;
        }

        /// <summary>
        /// The flags are checked in the order below and the first one that is set wins, so AllTime
        /// applies only when every other flag is false. For example, Today and ThisYear both true
        /// yields today's range.
        /// </summary>
        public DateRange GetDateRange()
        {
            DateTime now = DateTime.Now;
            if (Today)
            {
                return new DateRange(DateTime.Today, now);
            }
            if (Yesterday)
            {
                // Yields midnight yesterday to midnight today.
                DateTime theDayBeforeYesterday = DateTime.Today.AddDays(-1);
                return new DateRange(theDayBeforeYesterday, DateTime.Today);
            }
            if (ThisWeek)
            {
                return new DateRange(now.StartOfWeek(DayOfWeek.Monday), now);
            }
            if (LastWeek)
            {
                // Rolling seven days back from now, not the previous calendar week. LastMonth and
                // LastYear are likewise rolling spans ending now.
                return new DateRange(now.AddDays(-7), now);
            }
            if (ThisMonth)
            {
                return new DateRange(new DateTime(now.Year, now.Month, 1), now);
            }
            if (LastMonth)
            {
                return new DateRange(now.AddMonths(-1), now);
            }
            if (ThisYear)
            {
                return new DateRange(new DateTime(now.Year, 1, 1), now);
            }
            if (LastYear)
            {
                return new DateRange(now.AddYears(-1), now);
            }
            if (IsLastHoursSelected)
            {
                // The count is subtracted as given, so LastHoursCount 5 at 14:00 gives a start of
                // 09:00. The LastDaysCount branch works the same way in days.
                return new DateRange(now.AddHours(-LastHoursCount), now);
            }
            if (IsLastDaysSelected)
            {
                return new DateRange(now.AddDays(-LastDaysCount), now);
            }
            if (IsSpecificDatesSelected)
            {
                // An end at exactly midnight (hour and minute zero; seconds are not checked) is
                // read as a whole day and moved to the next midnight. For example, an end of 3
                // March 00:00 becomes 4 March 00:00 so that 3 March is covered.
                if (DateEnds.Hour == 0 && DateEnds.Minute == 0)
                {
                    return new DateRange(DateStarts, DateEnds.AddDays(1));
                }
                else
                {
                    return new DateRange(DateStarts, DateEnds);
                }
            }
            if (AllTime)
            {
                return new DateRange(DateTime.MinValue, DateTime.MaxValue);
            }
            return null;
        }

        /// <summary>
        /// Compares all sixteen serialized fields by value, so two selections are equal only if
        /// their counts and dates also match, even when those fields are unused by the chosen flag.
        /// </summary>
        public bool Equals(ReportDateRange other)
        {
            return AllTime == other.AllTime
                && Today == other.Today
                && Yesterday == other.Yesterday
                && ThisWeek == other.ThisWeek
                && LastWeek == other.LastWeek
                && ThisMonth == other.ThisMonth
                && LastMonth == other.LastMonth
                && ThisYear == other.ThisYear
                && LastYear == other.LastYear
                && IsLastHoursSelected == other.IsLastHoursSelected
                && IsLastDaysSelected == other.IsLastDaysSelected
                && IsSpecificDatesSelected == other.IsSpecificDatesSelected
                && LastHoursCount == other.LastHoursCount
                && LastDaysCount == other.LastDaysCount
                && DateStarts == other.DateStarts
                && DateEnds == other.DateEnds;
        }
    }
}
