/*
 * Small array helpers that pick the second-to-last string and compare two arrays element by
 * element in order.
 */
using System;


namespace Common
{
  public static class ArrayExtensions
  {
    public static string Penult(this string[] array)
    {
      // Throws IndexOutOfRangeException for arrays with fewer than two items.
      return array[array.Length - 2];
    }

    public static bool ContainsEqualItems<T>(this T[] array, T[] otherArray)
    {
      if (array.Length != otherArray.Length)
      {
        return false;
      }

      for (int i = 0; i < array.Length; i++)
      {
        if (!object.Equals(array[i], otherArray[i]))
        {
          return false;
        }
      }

      return true;
    }
  }

}
