using System.Linq;
using System.Text.RegularExpressions;

namespace ZenreVex.Model
{
    /// <summary>
    /// Tells whether a stats table is a preflop chart: a grid captioned with the preflop hands
    /// ("AA", "AKs", "T9o", ...).
    /// </summary>
    public static class PreflopChartsDetectionHelper
    {
        private static readonly Regex PreflopHandRegex = new Regex("^[AKQJT2-9]{2}[so]?$", RegexOptions.Compiled);

        /// <summary>
        /// Hand captions in a chart go along a whole row or column of the 13 x 13 grid at least,
        /// so a table needs 13 different hand captions to count as a chart.
        /// </summary>
        private const int MinHandCaptions = 13;

        public static bool DetectPreflopChart(StatsTable table)
        {
            if (table?.Cells == null)
                return false;

            return table.TextCells
                .Select(x => x.TextContent.Text.Trim())
                .Where(x => PreflopHandRegex.IsMatch(x))
                .Distinct()
                .Count() >= MinHandCaptions;
        }
    }
}
