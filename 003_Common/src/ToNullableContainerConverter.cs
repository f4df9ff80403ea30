/*
 * Groups several small converters. Two of them wrap values in NullableContainer objects, either a
 * single value or each element of a sequence, and the single-value ConvertBack unwraps the
 * container. The others map numbers to Visibility, collapsing on zero, or negate a bool. Each one
 * casts its input directly, so a value of the wrong type throws instead of being passed through.
 */
using System;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
    public class ToNullableContainerConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NullableContainer(value);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects a NullableContainer coming back from the target. Any other type makes the
            // cast throw, and null makes the Value access throw.
            return ((NullableContainer)value).Value;
        }
    }


    public class ILitToNullableContainersList : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Builds a new list on every conversion, so later changes to the source collection are
            // not reflected. A null value throws when it is enumerated.
            var res = new List<NullableContainer>();
            foreach (var elt in (IEnumerable)value)
                res.Add(new NullableContainer(elt));
            return res;
        }
    }

    public class ZerIntToVisibilityConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           // Zero gives Collapsed, which removes the element from layout; for example, 3 or -3
           // gives Visible.
           return Math.Abs((int)value) == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

    }
    
    public class ZeroDoubleToVisibilityConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           // Values within 1e-7 of zero count as zero, so a rounding leftover such as 1e-9 still
           // collapses the element; 0.5 gives Visible.
           return Math.Abs((double)value)<0.0000001 ? Visibility.Collapsed : Visibility.Visible;
        }

    }

    public class InverseBoolConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           // Only Convert is overridden, so a two-way binding through this converter reaches the
           // base ConvertBack and throws.
           return !(bool)value;
        }

    }
}
