/*
 * Defines a quick note record and a repository of NoteGroupQuickNotes keyed by their GroupId. The
 * repository stores them as JSON under the type's configured directory and extension, turning each
 * key into a string with Guid.ToString.
 */
using System;
using Common;

namespace ZenreVex.Model
{
    public class QuickNote
    {
        public string Text;
        public string DefaultNoteGroup;
        public int NoteGroupId;
    }

    public class QuickNotesRepository : KeyValueRepository<Guid, NoteGroupQuickNotes>
    {
        public QuickNotesRepository()
            : base(new KeyValueRepositorSaveLoad<Guid, NoteGroupQuickNotes>(PathsProvider.GetAbsoluteDir<NoteGroupQuickNotes>(), PathsProvider.GetExtension<NoteGroupQuickNotes>(), new SaveLoadObjectJson(), x => x.ToString()), x => x.GroupId)
        {
        }
    }
}
