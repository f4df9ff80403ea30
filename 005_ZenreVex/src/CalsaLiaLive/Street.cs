namespace CalsaLiaLive
{
    /// <summary>
    /// Street as live software reports it. INVALID stands for a street not known yet.
    /// </summary>
    public enum Street
    {
        INVALID,
        Preflop,
        Flop,
        Turn,
        River
    }
}
