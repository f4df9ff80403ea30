namespace ZenreVex.Poker
{
    /// <summary>
    /// Poker rooms. Values are stored in the database, in packed hand data (0 there means "not
    /// set") and in protobuf data, so existing values must never change; new rooms go at the
    /// end. Unrecognized is 0. Unknown stands for "no room chosen" in editors.
    /// </summary>
    public enum Rooms
    {
        Unrecognized = 0,
        PokerStars = 1,
        PartyPoker = 2,
        Pacific = 3,
        IPoker = 4,
        WinningPokerNetwork = 5,
        Winamax = 6,
        Microgaming = 7,
        PokerStarsEs = 8,
        PokerMaster = 9,
        Unknown = 10,
    }
}
