/*
 * Lower-cases string values for display and passes any other value through unchanged. ConvertBack
 * returns the value as it is, so the original casing is not restored.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ToLowerConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and non-string values are returned as they are instead of throwing.
            var str = value as string;
            if (str == null)
                return value;

            // Uses the current culture's casing rules, not the culture argument.
            return str.ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
