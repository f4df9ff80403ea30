/*
 * Holds the font dialog's last applied state as a protobuf-net contract: template flag, template
 * id and FontOptions.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Saves LastAppliedTemplatedFont and LastAppliedFont
    /// </summary>
    [ProtoContract]
    public class ConfigEditorFontDialog : SingleFileObject<ConfigEditorFontDialog>
    {
        static ConfigEditorFontDialog _I;
        /// <summary>
        /// Created and loaded on first access, then reused for every later call.
        /// </summary>
        public static ConfigEditorFontDialog I => _I ?? (_I = new ConfigEditorFontDialog().Load());

        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedFont;
        [ProtoMember(2)]
        public int LastAppliedTemplatedFontId;
        [ProtoMember(3)]
        public FontOptions LastAppliedFont;
    }
}
