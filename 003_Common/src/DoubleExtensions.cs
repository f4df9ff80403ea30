using System;

namespace Common
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Rounds to the given number of decimal digits (Math.Round, so halves go to even).
        /// </summary>
        public static double Rounded(this double value, int digits)
        {
            return Math.Round(value, digits);
        }

        /// <summary>
        /// True when the two values differ by no more than deviation.
        /// </summary>
        public static bool IsAlmostEqual(this double value, double other, double deviation)
        {
            return Math.Abs(value - other) <= deviation;
        }

        public static bool IsAlmostZero(this double value, double deviation)
        {
            return Math.Abs(value) <= deviation;
        }

        /// <summary>
        /// True when the value is above zero by more than deviation.
        /// </summary>
        public static bool IsGreaterZero(this double value, double deviation)
        {
            return value > deviation;
        }
    }
}
