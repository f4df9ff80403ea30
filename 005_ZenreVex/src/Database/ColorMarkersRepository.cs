using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Stores user-chosen markers for single players, keyed by nickname and room.
    /// </summary>
    public class ColorMarkersRepository : KeyValueRepository<NicknameRoom, PlayerColorMarker>
    {
        /// <summary>
        /// One file per player, named by nickname and room abbreviation.
        /// </summary>
        public ColorMarkersRepository()
            : base(new KeyValueRepositorSaveLoad<NicknameRoom, PlayerColorMarker>(
                    PathsProvider.GetAbsoluteDir<PlayerColorMarker>(),
                    PathsProvider.GetExtension<PlayerColorMarker>(),
                    new SaveLoadObjectProto(),
                    player => player.Nickname + "," + player.Room.ToAbbreviation()),
                marker => marker.Player)
        {
        }
    }
}
