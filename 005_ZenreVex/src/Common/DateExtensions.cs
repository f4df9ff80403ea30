/*
 * Converts between day-first date strings, DateTime values and ushort day codes, and turns dates
 * into short relative labels measured against DateTime.Now. ToDate returns DateTime.MinValue when
 * neither format matches, and GetDaysString maps that value to null. IncrementDays and ToDateTime
 * read a ushort whose bits above the ninth hold years since 2010, with the day part read through
 * BitHelper. ToDateHash computes its code differently, as year offset times 1000 plus day of year.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA1031 // Do not catch general exception types
	public static class DateExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime ToDate(this string dateStr)
		{
			DateTime result;
			// The date-and-time form is tried first and the date-only form second. A null provider
			// means the current culture supplies the "/" and ":" separators. If both parses fail,
			// result is left as DateTime.MinValue. For example, "05/03/2021" fails the first
			// pattern and parses as 5 March 2021 with the second.
			if (!DateTime.TryParseExact(dateStr, "dd/MM/yyyy HH:mm:ss", null, DateTimeStyles.None, out result))
			{
				DateTime.TryParseExact(dateStr, "dd/MM/yyyy", null, DateTimeStyles.None, out result);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToShortDateBy1Year(this DateTime date)
		{
			double totalDays = (DateTime.Now - date).TotalDays;
			// Dates 365 days or more in the past use the culture's short date. Newer dates, and
			// future ones whose difference is negative, become day/month without leading zeros,
			// e.g. 5 March gives "5/3".
			if (totalDays >= 365.0)
			{
				return date.ToShortDateString();
			}
			return $"{date.Day}/{date.Month}";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ushort ToDateHash(this DateTime datetime)
		{
			// For example, 5 March 2021 gives 11 * 1000 + 64 = 11064. In an unchecked context,
			// results outside 0..65535 wrap, such as years before 2010 or from 2076 on.
			return (ushort)((datetime.Year - 2010) * 1000 + datetime.DayOfYear);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ushort IncrementDays(this ushort date, ushort daysToincrement)
		{
			int bits = BitHelper.GetBits(date, 9, 0);
			int year = date >> 9;
			bits += daysToincrement;
			// Only one rollover is applied, and it always subtracts 365, ignoring leap years. For
			// example, day 360 plus 10 gives 370, which becomes day 5 of the next year.
			if (bits > 365)
			{
				bits -= 365;
				year++;
			}
			return (ushort)BitHelper.PushBits(year, bits, 9);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime ToDateTime(this ushort date)
		{
			int day = BitHelper.GetBits(date, 9, 0);
			int year = 2010 + (date >> 9);
			// The day is added as days after 1 January, so day 0 is 1 January. For example, year
			// bits 11 and day 63 give 2021-01-01 plus 63 days, which is 5 March 2021.
			return new DateTime(year, 1, 1) + new TimeSpan(day, 0, 0, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetDaysString(this DateTime date)
		{
			// MinValue stands for "no date", matching what ToDate returns on a failed parse.
			if (date == DateTime.MinValue)
			{
				return null;
			}
			TimeSpan timeSpan = DateTime.Now - date;
			double totalDays = timeSpan.TotalDays;
			if (totalDays < 1.0)
			{
				return "today";
			}
			if (totalDays < 2.0)
			{
				return "yesterday";
			}
			// Under 90 days the count is rounded to whole days, e.g. 2.6 gives "3 d. ago". Longer
			// spans count 30-day months, e.g. 120 days gives "4 m. ago". Math.Round defaults to
			// banker's rounding, so 2.5 gives 2.
			if (totalDays < 90.0)
			{
				return Math.Round(totalDays) + " d. ago";
			}
			timeSpan = DateTime.Now - date;
			return Math.Round(timeSpan.TotalDays / 30.0) + " m. ago";
		}
	}
#pragma warning restore CA1307 // Specify StringComparison
#pragma warning restore CA1031 // Do not catch general exception types
}
