using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// Comparisons of doubles with a tolerance (deviation, 1e-5 when not given).
    /// </summary>
    public static class DoubleExtensions
    {
        private const double DefaultDeviation = 1e-5;

        /// <summary>
        /// Rounds to the given number of decimal digits (Math.Round, so halves go to even).
        /// </summary>
        public static double Rounded(this double value, int digits = 0)
        {
            return Math.Round(value, digits);
        }

        /// <summary>
        /// True when the two values differ by no more than deviation (equal infinities count as
        /// equal).
        /// </summary>
        public static bool IsAlmostEqual(this double value, double other, double deviation = DefaultDeviation)
        {
            return value.Equals(other) || Math.Abs(value - other) <= deviation;
        }

        /// <summary>
        /// Two nulls are equal; a null and a number are not.
        /// </summary>
        public static bool IsAlmostEqual(this double? value, double? other, double deviation = DefaultDeviation)
        {
            if (!value.HasValue || !other.HasValue)
                return value.HasValue == other.HasValue;

            return value.Value.IsAlmostEqual(other.Value, deviation);
        }

        public static bool IsAlmostZero(this double value, double deviation = DefaultDeviation)
        {
            return Math.Abs(value) <= deviation;
        }

        /// <summary>
        /// True when the value is above zero by more than deviation.
        /// </summary>
        public static bool IsGreaterZero(this double value, double deviation = DefaultDeviation)
        {
            return value > deviation;
        }

        /// <summary>
        /// True when the value is below zero by more than deviation.
        /// </summary>
        public static bool IsLessZero(this double value, double deviation = DefaultDeviation)
        {
            return value < -deviation;
        }

        public static bool IsGreater(this double value, double other, double deviation = DefaultDeviation)
        {
            return value > other + deviation;
        }

        public static bool IsGreaterOrEqual(this double value, double other, double deviation = DefaultDeviation)
        {
            return value >= other - deviation;
        }

        public static bool IsLess(this double value, double other, double deviation = DefaultDeviation)
        {
            return value < other - deviation;
        }

        public static bool IsLessOrEqual(this double value, double other, double deviation = DefaultDeviation)
        {
            return value <= other + deviation;
        }

        public static double Abs(this double value)
        {
            return Math.Abs(value);
        }

        /// <summary>
        /// The value written with the invariant culture (a dot as decimal separator).
        /// </summary>
        public static string ToStringInv(this double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
