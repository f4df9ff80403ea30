/*
 * Game names with fixed values, Holdem 1 and Omaha 2; 0 has no name.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public enum GameNames
    {
        Holdem = 1,

        Omaha = 2
    }
}
