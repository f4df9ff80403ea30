/*
 * Key made of an action type and a hand stage, preflop or postflop.
 */
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public struct BetSizingOptionKey
    {
        public ActionTypes ActionType;
        public HandStage HandStage;
    }
}
