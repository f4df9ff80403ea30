using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A group of notes (for example "Preflop notes"), shown as one notes container.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class NoteGroup
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public string Title;

        public override string ToString()
        {
            return Title;
        }
    }
}
