/*
 * Rounding and text-formatting helpers for double values. Most output uses the invariant culture,
 * so the separators do not depend on the user's locale.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
	public static class DoubleExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double RoundAmountInBb(this double value)
		{
			// Values at or below 10, negatives included, pass 1 to Rounded, and larger values pass
			// 0.
			if (value <= 10.0)
			{
				return value.Rounded(1);
			}
			return value.Rounded(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double RoundDeviation(this double value)
		{
			return Math.Round(value, 8);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToStringOrInfinityChar(this double value, int? round = 2)
		{
			// Infinities become symbols before any rounding, while NaN falls through to ToString.
			// A null round means no rounding at all. With the default 2, 3.14159 gives "3.14".
			if (double.IsPositiveInfinity(value))
			{
				return "∞";
			}
			if (double.IsNegativeInfinity(value))
			{
				return "-∞";
			}
			if (!round.HasValue)
			{
				return value.ToString(CultureInfo.InvariantCulture);
			}
			return Math.Round(value, round.Value).ToString(CultureInfo.InvariantCulture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToStringWithComma(this double value)
		{
			// Whole millions are shortened, e.g. 5,000,000 gives "5.00", then "5", then "5M". A
			// value such as 2,500,000 fails the modulo test and takes the general path as
			// "2,500,000".
			if (value >= 1000000.0 && (int)value % 1000000 == 0)
			{
				string text = ((int)value / 1000000).ToString("N2", CultureInfo.InvariantCulture);
				if (text.EndsWith(".00") || text.EndsWith(",00"))
				{
					text = text.Substring(0, text.Length - 3);
				}
				return text + "M";
			}
			// Trailing ".00" is dropped, so 1234 gives "1,234". 1234.5 keeps "1,234.50".
			string text2 = value.ToString("N2", CultureInfo.InvariantCulture).RemoveSpaces();
			if (text2.EndsWith(".00") || text2.EndsWith(",00"))
			{
				return text2.Substring(0, text2.Length - 3);
			}
			return text2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToInvariantString(this double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
