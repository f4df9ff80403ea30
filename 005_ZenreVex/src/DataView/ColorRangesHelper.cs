/*
 * Finds the colour for a stat value. The first range in list order that contains the value, within
 * a small tolerance, supplies it, so overlapping ranges resolve to the earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class ColorRangesHelper
    {
        private const double FloatTolerance = 1e-05;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetColor(List<ColorRange> colorRanges, double? statValue)
        {
            // A missing stat has no colour. It returns null before the list is searched.
            if (statValue == null)
            {
                return null;
            }

            return colorRanges.FirstOrDefault(x => x.Range.Contains(statValue.Value, FloatTolerance))?.Color;
        }
    }
}
