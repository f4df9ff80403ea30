namespace ZenreVex.Poker
{
    /// <summary>
    /// Betting rounds. A street's value is the number of board cards dealt by it (Preflop 0, Flop
    /// 3, Turn 4, River 5): callers cut board strings to (int)street * 2 characters, index street
    /// data as value minus 2 and pack Flop..River into two bits as value minus 2. None shares 0
    /// with Preflop, so "no street after preflop" packs and reads back as 0.
    /// </summary>
    public enum Streets
    {
        Preflop = 0,
        Flop = 3,
        Turn = 4,
        River = 5,
        None = 0,
    }
}
