using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public static class PlanetConverterHelper
    {
        /// <summary>
        /// A converted hand names its table with the short name of the room it came from before
        /// the first '_', e.g. "PS_Table 12". Gives that room, or null for a table of the room
        /// itself.
        /// </summary>
        public static Rooms? ReadRoomConvertedFrom(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
                return null;

            int index = tableName.IndexOf('_');
            if (index <= 0 || index >= 6)
                return null;

            string abbreviation = tableName.Substring(0, index);
            if (!RoomsHelper.IsRoomAbbreviation(abbreviation))
                return null;

            return RoomsHelper.RoomFromAbbreviation(abbreviation);
        }
    }
}
