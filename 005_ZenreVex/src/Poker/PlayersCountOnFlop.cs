/*
 * Buckets for how many players see the flop, with None as 0.
 */
namespace ZenreVex.Poker
{
    public enum PlayersCountOnFlop
    {
        None,
        Two,
        Three,
        FourOrMore
    }
}
