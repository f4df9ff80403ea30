namespace ZenreVex.Replayer
{
    /// <summary>
    /// What a seat's chips do in a replayer step (see ReplayerSeatState.Action).
    /// </summary>
    public enum PlayerAction
    {
        None,
        Fold,
        Check,
        Call,
        Bet,
        RaiseCallTo,
        ShowDown,
        CollectFromSidepot,
        CollectFromPot,
        Refund,
        Win
    }
}
