using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Stat page item showing the player's notes of one note group.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class NotesContainer : ProtoObject
    {
        [ProtoMember(1)]
        public NoteGroup NoteGroup = new NoteGroup();
    }
}
