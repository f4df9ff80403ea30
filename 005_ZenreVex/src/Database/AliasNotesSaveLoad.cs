/*
 * Reads and writes alias notes through SaveLoadObjectProto, one file per alias id. Writes from one
 * instance are serialized by a private lock, while reads take no lock.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class AliasNotesSaveLoad : IItemLoader<int, PlayerNotes>
    {
        private readonly object saveLoadLock;
        private readonly string rootPath;
        private readonly string ext;

        /// <summary>
        /// Alias notes are kept beside the players' notes, in their own folder and with the same
        /// extension.
        /// </summary>
        public AliasNotesSaveLoad()
        {
            saveLoadLock = new object();
            rootPath = PathsProvider.GetAbsoluteDir<PlayerNotes>() + "\\Aliases";
            ext = PathsProvider.GetExtension<PlayerNotes>();
        }

        public PlayerNotes LoadItem(int aliasId)
        {
            // A null result makes AliasNotesProvider rebuild the notes from the players.
            return new SaveLoadObjectProto().TryLoadObject<PlayerNotes>(GetPath(aliasId));
        }

        public void SaveNotes(int aliasId, PlayerNotes notes)
        {
            lock (saveLoadLock)
            {
                new SaveLoadObjectProto().SaveObject(GetPath(aliasId), notes);
            }
        }

        public string GetPath(int aliasId)
        {
            // For alias 42 the path is the notes folder, then "\Aliases//42", then the notes
            // extension.
            return rootPath + "//" + aliasId + ext;
        }
    }
}
