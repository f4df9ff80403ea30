/*
 * Maps true to Collapsed and false to Visible, the reverse of BoolToVisibilityConverter; null or
 * non-bool input throws on the cast.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Common
{
    public class BoolToVisibilityInverseConverter: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
