namespace ZenreVex.Common
{
    /// <summary>
    /// Packs small numbers and flags into the bits of an integer: a field is count bits long and
    /// starts offset bits from the lowest bit.
    /// </summary>
    public static class BitHelper
    {
        private static long Mask(int count)
        {
            return count >= 64 ? -1L : (1L << count) - 1;
        }

        public static int GetBits(int data, int count, int offset)
        {
            return (int)((data >> offset) & Mask(count));
        }

        public static long GetBits(long data, int count, int offset)
        {
            return (data >> offset) & Mask(count);
        }

        /// <summary>
        /// Writes value into the field; bits of value beyond count are dropped.
        /// </summary>
        public static long SetBits(long data, long value, int count, int offset)
        {
            var mask = Mask(count) << offset;
            return (data & ~mask) | ((value << offset) & mask);
        }

        /// <summary>
        /// Adds by to the number held in the field. The field does not overflow into its
        /// neighbours: the result stops at the largest number the field can hold (and at 0).
        /// </summary>
        public static long Increment(long data, int count, int offset, int by)
        {
            var value = GetBits(data, count, offset) + by;
            if (value > Mask(count))
                value = Mask(count);
            if (value < 0)
                value = 0;

            return SetBits(data, value, count, offset);
        }

        public static bool GetBoolFromBits(long data, int bit)
        {
            return ((data >> bit) & 1) == 1;
        }

        public static long SetBool(long data, int bit, bool value)
        {
            return SetBits(data, value ? 1 : 0, 1, bit);
        }

        /// <summary>
        /// How many of the 32 bits are set (bitValue true) or clear (bitValue false).
        /// </summary>
        public static int GetBitsCount(int data, bool bitValue)
        {
            var set = 0;
            for (var i = 0; i < 32; i++)
            {
                if (((data >> i) & 1) == 1)
                    set++;
            }

            return bitValue ? set : 32 - set;
        }

        /// <summary>
        /// high shifted above lowBitsCount bits, with low in the bits below.
        /// </summary>
        public static int PushBits(int high, int low, int lowBitsCount)
        {
            return (high << lowBitsCount) | low;
        }
    }
}
