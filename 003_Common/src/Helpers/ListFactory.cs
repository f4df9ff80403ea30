/*
 * Builds a list of consecutive integers from min to max inclusive, e.g. 3 and 5 give 3, 4, 5; min
 * greater than max gives an empty list.
 */
namespace Common.Helpers
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ListFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> CreateIntList(int min, int max)
        {
            List<int> result = new List<int>();
            for (int i = min; i <= max; i++)
            {
                result.Add(i);
            }
            return result;
        }
    }
}
