/*
 * Reads one player's seat data from a string reader; the stack size is read unless readStacksize
 * is false.
 */
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public interface IPlayerSeatReader
    {
        PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize = true);
    }
}
