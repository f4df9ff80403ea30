/*
 * Derives a limit game's small blind from its big blind. A few listed big-blind values, compared
 * within 0.000001, map to fixed amounts, and every other value is halved.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class SmallBlindHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetLimitSmallBlind(double bigBlind, Rooms room)
        {
            if (bigBlind.IsAlmostEqual(3, 0.000001))
                return 1;

            if (bigBlind.IsAlmostEqual(5, 0.000001))
                return 2;

            if (bigBlind.IsAlmostEqual(15, 0.000001))
                return 10;

            if (bigBlind.IsAlmostEqual(0.05, 0.000001))
                return 0.02;

            if (bigBlind.IsAlmostEqual(0.25, 0.000001))
                return 0.1;

            // For example, bigBlind 10 gives 5.
            return bigBlind / 2;
        }
    }
}
