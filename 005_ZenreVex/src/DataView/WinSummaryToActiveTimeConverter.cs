/*
 * Formats a win graph summary's play time as a localized label, whole hours and remaining minutes,
 * with their abbreviations.
 */
using System;
using System.Globalization;

using Common;

namespace ZenreVex.DataView
{
    public class WinSummaryToActiveTimeConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            WinGraphSummary winGraphSummary = (WinGraphSummary)value;

            // The cast truncates, so 1.9 hours shows as 1, and Minutes supplies the leftover 54.
            var totalHours = (int)winGraphSummary.TimePlayed.TotalHours;

            return string.Format("{0} {1}{2} {3}{4}", Properties.Common.Active, totalHours, Properties.Common.HoursAbbreviation, winGraphSummary.TimePlayed.Minutes, Properties.Common.MinutesAbbreviation);
        }
    }
}
