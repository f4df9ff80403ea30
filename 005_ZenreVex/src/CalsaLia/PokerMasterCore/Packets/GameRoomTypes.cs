namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Game played in a PokerMaster room.
    /// </summary>
    public enum GameRoomTypes
    {
        Holdem,
        Omaha,
        HoldemTourney,
        OmahaTourney
    }
}
