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
        /// One JSON file per player, named by nickname and room abbreviation (the format the 2.0
        /// converter writes).
        /// </summary>
        public ColorMarkersRepository()
            : base(new KeyValueRepositorSaveLoad<NicknameRoom, PlayerColorMarker>(
                    PathsProvider.GetAbsoluteDir<PlayerColorMarker>(),
                    PathsProvider.GetExtension<PlayerColorMarker>(),
                    new SaveLoadObjectJson(),
                    player => player.Nickname + "," + player.Room.ToAbbreviation()),
                marker => marker.Player)
        {
        }
    }
}
