/*
 * Turns display text into a HandPlot resource key by title-casing it and removing spaces and
 * apostrophes, then looks up its value.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public static class HandPlotViewLocalizerExtensions
    {
        public static string HandPlotViewLoc(this string str)
        {
            return PropertiesHelper<ZenreVex.Properties.HandPlot>.GetValue(
                str.ToTitleCase().RemoveSpaces().Replace("'", ""));
        }
    }
}
