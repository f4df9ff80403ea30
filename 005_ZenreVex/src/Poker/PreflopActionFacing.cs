/*
 * Preflop situations a player can face, from unopened through limpers and raises to Other, with
 * AllFoldedToStraddle last at value 10.
 */
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public enum PreflopActionFacing
    {
        Unopened,
        OneLimper,
        TwoOrMoreLimpers,
        AllFoldedToBB,
        BlindPostersOutOfQueue,
        OneRaise,
        RaiseAndOneCall,
        RaiseAndTwoOrMoreCalls,
        TwoRaises,
        Other,
        AllFoldedToStraddle,
    }
}
