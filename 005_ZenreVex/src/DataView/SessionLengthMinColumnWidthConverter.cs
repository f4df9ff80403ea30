/*
 * Works out the smallest column width that fits a session length. The length is formatted as the
 * hours text and measured at the size the grid draws it.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public class SessionLengthMinColumnWidthConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a TimeSpan, or the cast throws.
            var length = (TimeSpan)value;
            // Measures the same text the length column shows, in Roboto at size 14. The brush does
            // not change the width.
            var ft = new FormattedText(
                                       new TimeSpanToLengthInHoursConverter().Convert(length, null, null, null) as string,
                                       CultureInfo.InvariantCulture,
                                       FlowDirection.LeftToRight,
                                       FontProvider.Roboto,
                                       14,
                                       Brushes.Black);
            // Adds 4 units of padding so the text is not clipped at the column edge.
            return ft.Width + 4;
        }
    }
}
