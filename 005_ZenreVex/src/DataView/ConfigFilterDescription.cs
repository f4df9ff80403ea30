using System;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Fonts and spacing of the generated descriptions of filters and display options.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        private static ConfigFilterDescription _instance;

        public static ConfigFilterDescription I => _instance ?? (_instance = new ConfigFilterDescription().Load());

        /// <summary>
        /// Put before nested lines.
        /// </summary>
        [ProtoMember(1)]
        public string Indent = "    ";

        [ProtoMember(2, IsRequired = true)]
        public double LineGap = 4;

        [ProtoMember(3, IsRequired = true)]
        public double LineHeight = 16;

        [ProtoMember(4)]
        public FontOptions FilterNameFont = new FontOptions { FontSize = 14, Foreground = "#FFFFFFFF", IsBold = true };

        [ProtoMember(5)]
        public FontOptions TitleFont = new FontOptions { FontSize = 12, Foreground = "#FFFFFFFF", IsBold = true };

        [ProtoMember(6)]
        public FontOptions StreetFont = new FontOptions { FontSize = 12, Foreground = "#FFE0E0E0", IsBold = true };

        [ProtoMember(7)]
        public FontOptions DetailsFont = new FontOptions { FontSize = 11, Foreground = "#FFBDBDBD" };

        [ProtoMember(8)]
        public FontOptions PlayersActionFont = new FontOptions { FontSize = 12, Foreground = "#FF81C784" };

        [ProtoMember(9)]
        public FontOptions VillainsActionFont = new FontOptions { FontSize = 12, Foreground = "#FFE57373" };

        [ProtoMember(10)]
        public FontOptions FootnoteFont = new FontOptions { FontSize = 10, Foreground = "#FF9E9E9E" };

        [ProtoMember(11)]
        public FontOptions Header1 = new FontOptions { FontSize = 12, Foreground = "#FFFFFFFF", IsBold = true };

        [ProtoMember(12)]
        public FontOptions DisplayOptionsFont = new FontOptions { FontSize = 11, Foreground = "#FFBDBDBD" };
    }
}
