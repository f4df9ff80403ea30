/*
 * Turns a Point into a margin Thickness that offsets an element by that amount from the top-left;
 * for example, (10, 20) gives Thickness(10, 20, 0, 0).
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;

namespace Common
{
    public class PointToMarginTopLeftConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing cast: a null or non-Point value throws.
            var p = (Point)value;
            return new Thickness(p.X, p.Y, 0, 0);
        }
    }
}
