/*
 * Formats the time between two DateTime bindings as a session length, with hours and minutes.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    public class DateRangeToSessionLengthConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // values[0] is the start and values[1] the end. Both must be DateTime or the casts
            // throw.
            var fromDate = (DateTime)values[0];
            var length = (DateTime)values[1] - fromDate;
            // For example, 125 minutes gives 2 whole hours, and 125 - 120 = 5 gives "2h 5m". 45.6
            // minutes has no whole hour and gives "46m".
            if ((int)length.TotalHours > 0)
            {
                return string.Format("{0}h {1}m", (int)length.TotalHours, Math.Round(length.TotalMinutes - (int)length.TotalHours * 60));
            }

            return $"{Math.Round(length.TotalMinutes)}m";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
