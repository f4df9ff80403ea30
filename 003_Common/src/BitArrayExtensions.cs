/*
 * Conversions between BitArray and bool[], plus a linear search for a bit value and an in-place
 * fill.
 */
using System;
using System.Collections;

namespace Common
{
  public static class BitArrayExtensions
  {
    public static bool Contains(this BitArray bits, bool value)
    {
      int idx = 0;
      while (idx < bits.Length)
      {
        if (bits.Get(idx) == value)
        {
          return true;
        }
        idx++;
      }

      // An empty BitArray reaches this line and yields false.
      return false;
    }

    public static bool[] SetToAll(this bool[] array, bool value)
    {
      int idx = 0;
      while (idx < array.Length)
      {
        // Fills the passed array itself, and the same instance is returned so calls can be
        // chained.
        array[idx] = value;
        idx++;
      }

      return array;
    }

    public static BitArray ToBitArray(this bool[] bits)
    {
      BitArray array = null;
      int i = 0;
      if (array == null)
      {
        array = new BitArray(bits.Length);
      }
      // Copies bit by bit, so the result keeps the input's length and order.
      for (i = 0; i < bits.Length; i++)
      {
        array.Set(i, bits[i]);
      }
      return array;
    }

    public static bool[] ToBoolArray(this BitArray bits)
    {
      bool[] array = null;
      int i;

      if (array == null)
      {
        array = new System.Boolean[bits.Count];
      }

      for (i = 0; i < bits.Count; i++)
      {
        array[i] = bits.Get(i);
      }

      return array;
    }
  }
}
