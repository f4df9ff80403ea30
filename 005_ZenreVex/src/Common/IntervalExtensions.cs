/*
 * Inclusive range tests on ints and interval comparisons on doubles, each computed directly from
 * its bounds with no shared state.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public static class IntervalExtensions
    {
        /// <summary>
        /// Both ends are inclusive; if left is greater than right, no value passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInRange(this int value, int left, int right)
        {
            return value >= left && value <= right;
        }

        /// <summary>
        /// The two limits are ordered first, so 5.IsInRangeUknownOrder(10, 3) tests 3..10 and
        /// returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInRangeUknownOrder(this int value, int limit1, int limit2)
        {
            int left, right;
            if (limit1 <= limit2)
            {
                left = limit1;
                right = limit2;
            }
            else
            {
                left = limit2;
                right = limit1;
            }

            return value >= left && value <= right;
        }

        /// <summary>
        /// Widens both ranges by tolerance, then reports an intersection when either left end lies
        /// inside the other range. Endpoints are inclusive, so [0,1] and [1,2] intersect because 1
        /// lies in [0,1].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRangesIntersect(double left1, double right1, double left2, double right2, double tolerance = 0)
        {

            left1 -= tolerance;
            left2 -= tolerance;
            //not checking right here only because right could be infinity
            right1 += tolerance;
            right2 += tolerance;

            if (left1 >= left2 && left1 <= right2)
                return true;

            if (left2 >= left1 && left2 <= right1)
                return true;

            return false;
        }

        /// <summary>
        /// Same widening as IsRangesIntersect, but with strict comparisons, so ranges that only
        /// touch do not count. For [0,1] and [1,2] with zero tolerance every check fails and the
        /// result is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRangesOverlapped(double left1, double right1, double left2, double right2, double tolerance = 0)
        {
            left1 -= tolerance;
            left2 -= tolerance;
            //not checking right here only because right could be infinity
            right1 += tolerance;
            right2 += tolerance;

            if (left1 > left2 && left1 < right2)
                return true;

            if (left2 > left1 && left2 < right1)
                return true;

            // Ranges that share a start or an end slip past the strict tests above. A matching
            // left or right bound, compared with IsAlmostEqual under the same tolerance, therefore
            // also counts as overlap; both lefts were shifted equally, so their difference is
            // unchanged.
            if (left1.IsAlmostEqual(left2, tolerance) || right1.IsAlmostEqual(right2, tolerance))
                return true;

            return false;
        }
    }
}
