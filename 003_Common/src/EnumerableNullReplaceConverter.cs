/*
 * Copies any sequence into an object array, putting the converter parameter in place of each null
 * element; a null sequence throws.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace Common
{
    public class EnumerableNullReplaceConverter: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enumerable.Cast<object>((IEnumerable)value).Select(x => x ?? parameter).ToArray();
        }
    }
}
