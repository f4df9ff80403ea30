/*
 * A multi-binding converter that builds a new HandPlotView from a HandPlotInfo in the first
 * binding value and HandPlotOptions in the second.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace ZenreVex.DataView
{
    public class HandPlotViewModelToViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var handPlotViewModel = values[0] as HandPlotInfo;
            var options = values[1] as HandPlotOptions;
            // Until both bindings resolve (e.g. before the DataContext is set) nothing is shown.
            if (handPlotViewModel == null || options == null)
                return null;

            // Each time the converter runs, a new view instance is made.
            return new HandPlotView(handPlotViewModel, options);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The conversion is one-way; a view cannot be turned back into its inputs.
            throw new NotSupportedException();
        }
    }
}
