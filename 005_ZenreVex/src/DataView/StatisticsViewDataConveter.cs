/*
 * Multi-value converter that turns a statistics data object and a context, taken from values[0]
 * and values[1], into a built popup visual tree. It returns null when either value is missing or
 * of another type, and a message string when the context has no popup profile. Converting back is
 * not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

#pragma warning disable 1591

namespace ZenreVex.DataView
{
    public class StatisticsViewDataConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-casts turn values of the wrong type into null too, so those cases also take
            // the null return below.
            StatisticsViewData statisticsViewData = values[0] as StatisticsViewData;
            StatisticsViewContext statisticsViewContext = values[1] as StatisticsViewContext;

            if (statisticsViewData == null || statisticsViewContext == null)
            {
                return null;
            }

            if (statisticsViewContext.PopupProfile == null)
                return "No Popup Profile";

            MainPopupLogical mainPopupLogical = new MainPopupLogical(statisticsViewData, statisticsViewContext, statisticsViewContext.PopupProfile);

            return ManualTreeHelper.BuildVisualTree(null, mainPopupLogical, null);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
