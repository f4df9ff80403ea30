/*
 * Multi-binding converter that yields Visible only when every bound value is a boolean true. An
 * unset, non-boolean or false value gives Hidden, and an empty value array gives Visible. It does
 * not support converting back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ZenreVex.Common
{
    public class MultiBoolToHiddenConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.All(x => x != DependencyProperty.UnsetValue && x is bool && (bool)x) ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
