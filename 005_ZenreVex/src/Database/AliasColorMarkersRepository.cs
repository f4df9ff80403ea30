/*
 * Keeps one AliasColorMarker per alias id, stored in the directory and with the extension the
 * paths provider gives for that type. The lookup key is the marker's AliasId, and the file name is
 * that id as a decimal string.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// Both the file name and the key come from the alias id, so Get(aliasId) reaches the marker
    /// saved under that id.
    /// </summary>
    public class AliasColorMarkersRepository : KeyValueRepository<int, AliasColorMarker>
    {
        /// <summary>
        /// One file per alias, named by its id.
        /// </summary>
        public AliasColorMarkersRepository()
            : base(new KeyValueRepositorSaveLoad<int, AliasColorMarker>(
                    PathsProvider.GetAbsoluteDir<AliasColorMarker>(),
                    PathsProvider.GetExtension<AliasColorMarker>(),
                    new SaveLoadObjectProto(),
                    aliasId => aliasId.ToString()),
                marker => marker.AliasId)
        {
        }
    }
}
