/*
 * Returns true when the first player's Position number is lower, except in straddled hands. There,
 * the first player posting the straddle gives true, and only the second player posting it gives
 * false.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class StraddleHelper
    {
        public static bool ActsLastPreflop(bool hasStraddle, PlayerInHand firstPlayer, PlayerInHand secondPlayer)
        {
            if (!hasStraddle)
                return (int) firstPlayer.Position < (int) secondPlayer.Position;
            if (firstPlayer.PostedStraddle)
                return true;
            return secondPlayer.PostedStraddle ? false : (int) firstPlayer.Position < (int) secondPlayer.Position;
        }
    }
}
