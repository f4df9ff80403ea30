/*
 * Rounds a double to Digits decimal places, zero unless set; for example 3.14159 with Digits 2
 * gives 3.14.
 */
using System;
using System.Globalization;

namespace Common
{
    public class DoubleToRoundedDoubleConverter: MarkupConverter
    {
        public int Digits { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Round((double)value, Digits);
        }
    }
}
