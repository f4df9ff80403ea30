namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Blind a player posts in the hand.
    /// </summary>
    public enum UserGameRoles
    {
        None,
        SmallBlind,
        BigBlind,
        Straddle
    }
}
