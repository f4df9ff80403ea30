/*
 * Rotates a 1-based seat number back by offset and wraps once into 1..tableSize.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud.Helpers
{
    public class SeatNmbHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Offset(int initialSeatNmb, int tableSize, int offset)
        {
            int newSeatNmb = initialSeatNmb - offset;

            // Example: seat 2, table 6, offset 3 gives -1, wrapped to 5.
            if (newSeatNmb > tableSize)
            {
                newSeatNmb -= tableSize;
            }
            else if (newSeatNmb <= 0)
            {
                newSeatNmb += tableSize;
            }

            return newSeatNmb;
        }
    }
}
