namespace ZenreVex.Poker
{
    /// <summary>
    /// How prominently a room is listed. Default (0) rooms are left out of the prioritized room
    /// list; comparers sort higher priorities first.
    /// </summary>
    public enum RoomsPriority
    {
        None = 0,
        Low = 1,
        High = 2,
    }
}
