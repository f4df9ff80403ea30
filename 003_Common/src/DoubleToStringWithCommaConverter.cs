/*
 * Formats a double as a grouped whole number under the current culture, so 1234.6 gives 1,235.
 */
using System;
using System.Globalization;

namespace Common
{
    public class DoubleToStringWithCommaConverter: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ((double)value).ToString("#,0");
    }
}
