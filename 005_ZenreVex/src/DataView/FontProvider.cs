using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Fonts used by views that draw text themselves.
    /// </summary>
    public static class FontProvider
    {
        public static readonly FontFamily Arial = new FontFamily("Arial");

        public static readonly Typeface ArialTypeface = new Typeface(Arial, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

        public static readonly Typeface ArialTypefaceBold = new Typeface(Arial, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

        public static readonly Typeface Roboto = new Typeface(new FontFamily("Roboto"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
    }
}
