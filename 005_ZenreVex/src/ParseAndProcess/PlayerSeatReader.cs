using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerSeatReader : IPlayerSeatReader
    {
        /// <summary>
        /// Player line.
        /// Seat 1: A (15500).
        /// </summary>
        /// <param name="reader">Player row</param>
        /// <param name="readStacksize">Do we need to read a stack or just a nickname</param>
        public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize)
        {
            var result = new PlayerParsedData();

            // Skip(5) passes "Seat ", then Skip(2) passes ": ".
            result.SeatNmb = reader.Skip(5).ReadInt().Value;
            // Stops at the last '(' so a nickname containing '(' stays whole; TrimEnd drops the
            // space before the stack.
            result.Nickname = reader
                .Skip(2)
                .ReadUntil(reader.Stroke.LastIndexOf('('))
                .TrimEnd();

            if (!readStacksize)
                return result;

            // Skip(1) passes "(" before the stack number.
            result.Stacksize = reader
                .Skip(1)
                .ReadDouble();

            return result;
        }
    }
}
