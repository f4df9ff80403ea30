/*
 * Maps true to Visible and false to Collapsed; a null or non-bool value fails the unboxing cast
 * and throws.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Common
{
    public class BoolToVisibilityConverter: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (bool)value ? Visibility.Visible : Visibility.Collapsed;
    }
}
