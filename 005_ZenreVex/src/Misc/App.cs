namespace ZenreVex.Misc
{
    /// <summary>
    /// Which client program is running; some views behave differently in the other clients.
    /// </summary>
    public static class App
    {
        public static ClientName Name { get; set; } = ClientName.CalsaLia;
    }
}
