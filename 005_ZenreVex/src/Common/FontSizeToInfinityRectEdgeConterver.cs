/*
 * Returns the incoming font size plus two. The value must be a boxed double, or the cast throws.
 */
using System;
using Common;

namespace ZenreVex.Common
{
    public class FontSizeToInfinityRectEdgeConterver : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value + 2;
        }
    }
}
