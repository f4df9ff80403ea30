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
        Bet
    }
}
