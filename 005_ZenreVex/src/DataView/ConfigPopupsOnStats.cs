using System;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Which parts of the stat popups are open, kept between runs.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPopupsOnStats : SingleFileObject<ConfigPopupsOnStats>
    {
        private static ConfigPopupsOnStats _instance;

        public static ConfigPopupsOnStats I => _instance ?? (_instance = new ConfigPopupsOnStats().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool IsDescriptionVisible { get; set; } = true;

        [ProtoMember(2, IsRequired = true)]
        public bool IsBetSizingsExpanded { get; set; } = true;

        [ProtoMember(3, IsRequired = true)]
        public bool IsBoardsExpanded { get; set; } = true;
    }
}
