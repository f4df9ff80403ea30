/*
 * Maps an int to Visibility. Zero gives Collapsed, which removes the element from layout; any
 * other value gives Visible, and a non-int value throws.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ZeroValueToVisibilityConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
