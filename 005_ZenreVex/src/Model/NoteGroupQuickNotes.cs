using System;
using System.Collections.Generic;

namespace ZenreVex.Model
{
    /// <summary>
    /// The quick notes offered for one note group, kept by QuickNotesRepository under the group
    /// id.
    /// </summary>
    [Serializable]
    public class NoteGroupQuickNotes
    {
        public Guid GroupId;

        public List<QuickNote> QuickNotes = new List<QuickNote>();
    }
}
