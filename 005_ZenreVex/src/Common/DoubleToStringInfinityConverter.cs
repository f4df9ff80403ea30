using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shows a double as text with infinity as "∞" and reads such text back.
    /// </summary>
    public class DoubleToStringInfinityConverter : IValueConverter
    {
        public const string InfinitySymbol = "∞";

        /// <summary>
        /// "∞" (or "inf") reads as positive infinity, "NaN" as NaN; numbers may use a dot or a
        /// comma as decimal separator. Null when the text is not a number.
        /// </summary>
        public static double? TryParse(string text)
        {
            if (text == null)
                return null;

            var trimmed = text.Trim();
            if (trimmed == InfinitySymbol || trimmed.Equals("inf", StringComparison.OrdinalIgnoreCase))
                return double.PositiveInfinity;
            if (trimmed == "-" + InfinitySymbol)
                return double.NegativeInfinity;
            if (trimmed.Equals("NaN", StringComparison.OrdinalIgnoreCase))
                return double.NaN;

            return double.TryParse(trimmed.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                ? value
                : (double?)null;
        }

        public static string ToString(double value)
        {
            if (double.IsPositiveInfinity(value))
                return InfinitySymbol;
            if (double.IsNegativeInfinity(value))
                return "-" + InfinitySymbol;

            return value.ToString(CultureInfo.InvariantCulture);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double d ? ToString(d) : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TryParse(value as string) ?? (object)Binding.DoNothing;
        }
    }
}
