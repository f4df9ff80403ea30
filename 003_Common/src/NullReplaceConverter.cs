/*
 * Shows the parameter in place of null and maps a value equal to the parameter back to null; every
 * other value passes through unchanged in both directions.
 */
using System;
using System.Globalization;

namespace Common
{
    public class NullReplaceConverter: MarkupConverter
    {
        #region Overrides of MarkupConverter

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ?? parameter;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(!Equals(value, parameter))
                return value;

            return null;
        }

        #endregion
    }
}
