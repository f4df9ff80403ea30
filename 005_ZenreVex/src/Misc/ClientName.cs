namespace ZenreVex.Misc
{
    /// <summary>
    /// The client programs built on this library.
    /// </summary>
    public enum ClientName
    {
        CalsaLia,
        PokerMaster,
        Eureka
    }
}
