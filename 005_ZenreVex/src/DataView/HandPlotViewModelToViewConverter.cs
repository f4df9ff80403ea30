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
            // Values must arrive in MultiBinding order: the hand info first, then the options.
            // Each call builds a new view.
            var handPlotViewModel = (HandPlotInfo) values[0];
            var options = (HandPlotOptions) values[1];

            return new HandPlotView(handPlotViewModel, options);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
