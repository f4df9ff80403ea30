/*
 * Holds a table cell's serialisable appearance, saved with protobuf-net field tags: its font, its
 * vertical and horizontal alignment, and its background, with font and background each wrapped as
 * Templatable.
 */
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    [ProtoContract]
    public class CellStyle
    {
        [ProtoMember(1)]
        public Templatable<FontOptions> FontOptions;
        [ProtoMember(2)]
        public VerticalAlignment VerticalAlignment;
        [ProtoMember(3)]
        public HorizontalAlignment HorizontalAlignment;
        [ProtoMember(4)]
        public Templatable<CellBackground> Background;
    }
}
