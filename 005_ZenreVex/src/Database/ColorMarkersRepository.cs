using Common;
using ZenreVex.Common.Extentions;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Stores user-chosen markers for single players, keyed by nickname and room.
    /// </summary>
    public class ColorMarkersRepository : KeyValueRepository<NicknameRoom, PlayerColorMarker>
    {
    }
}
