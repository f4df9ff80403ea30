using System;
using System.Globalization;
using ZenreVex.Config;
using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Turns case and opportunity counts into the value shown for a stat.
    /// </summary>
    public static class StatValueHelper
    {
        /// <summary>
        /// The percent of cases to opportunities (3 of 12 gives 25). Values below the configured
        /// limit keep one decimal. With no opportunities the value is null and shows as "-".
        /// </summary>
        public static StatValue GetStatValue(int cases, int opps)
        {
            if (opps <= 0)
                return new StatValue { Cases = cases, Opps = opps, Value = null, ValueString = "-" };

            double value = cases * 100.0 / opps;
            string valueString = value < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal
                ? Math.Round(value, 1).ToString(CultureInfo.InvariantCulture)
                : Math.Round(value).ToString(CultureInfo.InvariantCulture);

            return new StatValue { Cases = cases, Opps = opps, Value = value, ValueString = valueString };
        }

        /// <summary>
        /// "5" becomes "05" when the HUD (or popup) settings ask for a leading zero on single digit
        /// stats; any other text is returned as it is.
        /// </summary>
        public static string AddPrecedingZeroIfNeeded(string valueString, StatisticsViewContext context)
        {
            bool addLeadingZero = context != null && context.IsHud
                ? ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats
                : ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats;

            if (addLeadingZero && valueString != null && valueString.Length == 1 && char.IsDigit(valueString[0]))
                return "0" + valueString;

            return valueString;
        }
    }
}
