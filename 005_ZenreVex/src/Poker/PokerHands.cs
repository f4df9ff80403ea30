/*
 * Hand ranks from HighCard 0 to StraightFlush 8, listed in standard poker order, so a larger value
 * means a stronger hand.
 */
namespace ZenreVex.Poker
{
    public enum PokerHands
    {
        HighCard,
        Pair,
        TwoPairs,
        ThreeOfAKind,
        Straight,
        Flush,
        FullHouse,
        Quads,
        StraightFlush
    }
}
