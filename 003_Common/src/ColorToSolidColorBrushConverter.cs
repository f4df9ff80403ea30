/*
 * Wraps a Color in a new SolidColorBrush and reads the Color back out of a brush, passing null
 * through unchanged in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace Common
{
    public class ColorToSolidColorBrushConverter: MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value != null)
                return new SolidColorBrush((Color)value);

            return value;
        }

        /// <summary>
        /// Any non-null value must be a SolidColorBrush; any other Brush type fails the cast.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value != null)
                return ((SolidColorBrush)value).Color;

            return value;
        }
    }
}
