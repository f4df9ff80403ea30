/*
 * Binding converter that turns an integer hour into a clock label, so 7 becomes "07:00" and 13
 * becomes "13:00"; any other value is returned unchanged.
 */
using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    public class DatetimeHourConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                return $"{((int) value).ToString("00")}:00";
            }
            else
            {
                return value;
            }
        }
    }
}
