namespace ZenreVex.Poker
{
    /// <summary>
    /// Blind speed of a tournament; Regular when the hand history does not tell.
    /// </summary>
    public enum TournamentSpeedTypes
    {
        Regular,
        SuperTurbo
    }
}
