namespace CalsaLiaLive
{
    /// <summary>
    /// Action types as live software reports them. Allin is reported when only the all-in is
    /// known, not whether it was a bet, a call or a raise.
    /// </summary>
    public enum ActionType
    {
        Fold,
        Check,
        Call,
        Bet,
        Raise,
        Allin
    }
}
