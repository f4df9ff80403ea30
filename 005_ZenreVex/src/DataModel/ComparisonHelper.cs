using System.Linq;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Largest or smallest of several values.
    /// </summary>
    public static class ComparisonHelper
    {
        public static double Max(params double[] values)
        {
            return values.Max();
        }

        public static double Min(params double[] values)
        {
            return values.Min();
        }
    }
}
