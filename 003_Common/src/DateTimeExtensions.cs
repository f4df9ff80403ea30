/*
 * Date helpers that compare two times within a tolerance and find the start of a week.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common {
	public static class DateTimeExtensions {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool AlmostEqual(this DateTime dateTime, DateTime other, double deviationMs = 1) {
			return Math.Abs((dateTime - other).TotalMilliseconds) < deviationMs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek) {
			// Subtracting the enum values counts the days since the week start. For example,
			// Sunday (0) minus Monday (1) is -1, which wraps to 6, so the result is the Monday six
			// days earlier.
			int diff = dt.DayOfWeek - startOfWeek;
			if (diff < 0) diff += 7;
			return dt.AddDays(-1 * diff).Date;
		}
	}
}
