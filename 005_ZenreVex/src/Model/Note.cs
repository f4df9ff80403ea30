using System;
using System.Linq;
using System.Xml.Linq;
using ZenreVex.DataModel;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A note on a player: its content, when it was written, and where it belongs (a note group,
    /// or the stat of a filter).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Note
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public DateTime DateWritten;

        [ProtoMember(3)]
        public NoteBoxData NoteBoxData;

        [ProtoMember(4)]
        public Guid NoteGroupId;

        [ProtoMember(5)]
        public string NoteGroupName;

        /// <summary>
        /// The filter whose stat the note is written on; 0 for notes of a note group.
        /// </summary>
        [ProtoMember(6)]
        public int FilterId;

        /// <summary>
        /// The plain text of the note: the text of each paragraph of its document, one per line.
        /// </summary>
        public string Text
        {
            get
            {
                if (string.IsNullOrEmpty(NoteBoxData?.DocumentsXaml))
                    return null;

                var document = XElement.Parse(NoteBoxData.DocumentsXaml);
                var paragraphs = document.Descendants().Where(x => x.Name.LocalName == "Paragraph").Select(x => x.Value);
                return string.Join(Environment.NewLine, paragraphs);
            }
        }
    }
}
