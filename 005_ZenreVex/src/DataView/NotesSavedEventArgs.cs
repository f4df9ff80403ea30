using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class NotesSavedEventArgs
    {
        public PlayerAliasKey Player;
        public PlayerNotes PlayerNotes;
        public int FilterId;
    }
}
