/*
 * Picks the later of two optional betting streets and lists the four streets in play order.
 * MaxStreet treats a null argument as absent and returns null only when both are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public class StreetsHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Streets? MaxStreet(Streets? street1, Streets? street2)
        {
            if (street1 == null && street2 == null)
                return null;

            if (street1 != null && street2 == null)
                return street1;

            if (street1 == null)
                return street2;

            // At this point both streets are non-null, so this compares their underlying integer
            // values and returns the street with the larger value.
            int index = Math.Max(((int?)street1) ?? -1, ((int?)street2) ?? -1);
            if (index != -1)
                return (Streets)index;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Streets> EnumerateStreets()
        {
            // Streets are yielded in betting order: Preflop, Flop, Turn, River.
            yield return Streets.Preflop;
            yield return Streets.Flop;
            yield return Streets.Turn;
            yield return Streets.River;
        }
    }
}
