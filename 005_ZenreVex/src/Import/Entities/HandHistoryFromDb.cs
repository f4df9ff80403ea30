using ZenreVex.Poker;

namespace ZenreVex.Import.Entities
{
    /// <summary>
    /// One stored hand history row: its id, room and text.
    /// </summary>
    public class HandHistoryFromDb
    {
        public HandHistoryFromDb(string hh, int hhDatabaseId, Rooms room)
        {
            Hh = hh;
            HhDatabaseId = hhDatabaseId;
            Room = room;
        }

        public string Hh { get; }
        public int HhDatabaseId { get; }
        public Rooms Room { get; }
    }
}
