/*
 * Turns a non-null string into a brush through the ToBrush extension and returns null for null;
 * non-string input throws.
 */
using System;
using System.Globalization;

namespace Common
{
    public class StringOrNullToBrushConverter: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value != null)
                return ((string)value).ToBrush();

            return null;
        }
    }
}
