using System.Collections.Generic;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Check points of the code that puts hands into notes. Each check point answers with a fixed
    /// value: inserting a hand into a note passes (2960); sizing a note to its hands (2964) and
    /// showing saved hands (2968) run when their check point does not pass.
    /// </summary>
    public static class HandLimiter
    {
        private static readonly HashSet<int> PassingCheckPoints = new HashSet<int> { 2960 };

        public static bool Check(int checkPoint)
        {
            return PassingCheckPoints.Contains(checkPoint);
        }
    }
}
