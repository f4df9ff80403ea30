using System;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// The note added, its group and the player or alias it was written for.
    /// </summary>
    public class QuickNoteAddedEventArgs
    {
        public Guid NoteGroupId;

        public PlayerAliasKey Player;

        public Note Note;
    }
}
