namespace ZenreVex.Poker
{
    /// <summary>
    /// Something whose amounts are in one currency.
    /// </summary>
    public interface IHasCurrency
    {
        Currencies Currency { get; set; }
    }
}
