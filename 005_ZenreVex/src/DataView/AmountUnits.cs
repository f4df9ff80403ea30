namespace ZenreVex.DataView
{
    /// <summary>
    /// Units an amount is shown in: a currency, tournament chips or big blinds.
    /// </summary>
    public enum AmountUnits
    {
        USD,
        EUR,
        GBP,
        RMB,
        INR,
        Chip,
        BigBlind
    }
}
