/*
 * Poker game kinds, TexasHoldem 0 and Omaha 1; unlike GameNames, numbering starts at zero.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public enum PokerGames
    {
        TexasHoldem,
        Omaha
    }
}
