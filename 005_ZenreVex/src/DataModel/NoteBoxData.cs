using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The content of a note: its document as XAML, with the hands shown in it kept apart as hand
    /// histories.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class NoteBoxData
    {
        [ProtoMember(1)]
        public string DocumentsXaml;

        [ProtoMember(2)]
        public List<NotedHand> NotedHands = new List<NotedHand>();
    }
}
