using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Look of player notes: fonts, colours and the marker drawn on stats that have a note.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigNotesViewModel))]
    public class ConfigNotes : SingleFileObject<ConfigNotes>
    {
        private static ConfigNotes _instance;

        public static ConfigNotes I => _instance ?? (_instance = new ConfigNotes().Load());

        [ProtoMember(1, IsRequired = true)]
        public double NotesFontSize = 12;

        [ProtoMember(2)]
        public string NotesForeground = "#FFFFFFFF";

        [ProtoMember(3, IsRequired = true)]
        public double DateFontSize = 10;

        [ProtoMember(4)]
        public string DateForeground = "#FF9E9E9E";

        [ProtoMember(5)]
        public string Background = "#FF2B2B2B";

        [ProtoMember(6)]
        public string SeparatorBrush = "#FF505050";

        [ProtoMember(7)]
        public string StatNoteMarkerBrush = "#FFFFD600";
    }
}
