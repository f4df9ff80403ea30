/*
 * Formats an int with group separators under the current culture, so 1234567 gives 1,234,567.
 */
using System;
using System.Globalization;

namespace Common
{
    public class IntToStringWithCommaConverter: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ((int)value).ToString("#,0");
    }
}
