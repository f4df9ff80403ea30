namespace CalsaLiaLive
{
    /// <summary>
    /// Currency of a live hand.
    /// </summary>
    public enum Currency
    {
        USD,
        EUR,
        GBP,
        RMB,
        INR,
        Points,
        Chips
    }
}
