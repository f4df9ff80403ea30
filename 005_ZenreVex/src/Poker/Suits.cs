namespace ZenreVex.Poker
{
    /// <summary>
    /// Values 0 to 3 in ascending suit rank (clubs lowest, spades highest). Callers index
    /// four-element arrays by the value and compare cards of equal rank by it.
    /// </summary>
    public enum Suits
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }
}
