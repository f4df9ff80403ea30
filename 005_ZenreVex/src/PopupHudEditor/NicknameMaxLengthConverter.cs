/*
 * Formats a nickname length limit for display: the int 0 becomes "none", any other int becomes its
 * text, and non-int values pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Controls.Primitives;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public class NicknameMaxLengthConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int val))
                return value;

            return val == 0 ? "none" : value.ToString();
        }
    }
}
