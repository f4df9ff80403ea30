using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Basic actions. Posting blinds is not one of them.
    /// </summary>
    public enum ActionTypes
    {
        Fold,
        Call,
        Raise,
        Check,
        Bet,

        // The members below are compared against by hand processing, views and stat building;
        // they come after the five basic actions so those keep their values.
        Allin,
        BigBlind,
        Null,
        Unknown
    }
}
