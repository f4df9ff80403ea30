/*
 * Orders PokerHands values by their underlying integers, so the ranking follows the enum's numeric
 * values.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class PokerHandsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LessThen(this PokerHands hand, PokerHands handToCompare)
        {
            return (int)hand < (int)handToCompare;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool MoreOrEqualThen(this PokerHands hand, PokerHands handToCompare)
        {
            return (int)hand >= (int)handToCompare;
        }
    }
}
