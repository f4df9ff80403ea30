using System;

namespace Common
{
    public static class TimeSpanExtensions
    {
        public static TimeSpan Multiply(this TimeSpan span, double factor)
        {
            return TimeSpan.FromTicks((long)Math.Round(span.Ticks * factor));
        }

        /// <summary>
        /// How many times divider fits into the span, e.g. 90 minutes divided by one hour is 1.5.
        /// </summary>
        public static double Divide(this TimeSpan span, TimeSpan divider)
        {
            return (double)span.Ticks / divider.Ticks;
        }
    }
}
