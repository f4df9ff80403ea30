using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Length as hours and minutes, for example 95 minutes gives "1h 35m" and 40 minutes "40m".
    /// </summary>
    public class TimeSpanToLengthInHoursConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var length = (TimeSpan)value;
            var hours = (int)length.TotalHours;
            if (hours > 0)
                return string.Format("{0}h {1}m", hours, length.Minutes);

            return $"{(int)Math.Round(length.TotalMinutes)}m";
        }
    }
}
