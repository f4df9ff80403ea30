using System;
using System.Globalization;

namespace ZenreVex.DataView
{
    public static class BigNumberHelper
    {
        /// <summary>
        /// Short text of a number: below 1000 as is, thousands with "k" and millions with "M", at
        /// most one decimal. For example 800 gives "800", 1500 gives "1.5k", 25000 gives "25k".
        /// </summary>
        public static string GetFormatted(int value)
        {
            var abs = Math.Abs(value);
            if (abs < 1000)
                return value.ToString(CultureInfo.InvariantCulture);

            if (abs < 1000000)
                return Math.Round(value / 1000.0, 1).ToString(CultureInfo.InvariantCulture) + "k";

            return Math.Round(value / 1000000.0, 1).ToString(CultureInfo.InvariantCulture) + "M";
        }
    }
}
