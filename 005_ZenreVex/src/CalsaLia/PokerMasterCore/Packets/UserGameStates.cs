namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// State of a seated player. None means taking part in the hand without an action on the
    /// current street; the action states give the last action on it.
    /// </summary>
    public enum UserGameStates
    {
        None,
        Waiting,
        SitOut,
        WaitBB,
        WaitSB,
        Check,
        Fold,
        Call,
        Bet,
        Raise,
        AllIn
    }
}
