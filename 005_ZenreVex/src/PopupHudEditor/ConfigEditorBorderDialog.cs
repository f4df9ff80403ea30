/*
 * Keeps the border dialog's last applied choice as a protobuf-net contract: a template flag with
 * its id, or a custom BorderOptions.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Saves LastAppliedTemplatedBorder and LastAppliedCustomBorder
    /// </summary>
    [ProtoContract]
    public class ConfigEditorBorderDialog : SingleFileObject<ConfigEditorBorderDialog>
    {
        static ConfigEditorBorderDialog _I;
        public static ConfigEditorBorderDialog I => _I ?? (_I = new ConfigEditorBorderDialog().Load());

        /// <summary>
        /// Tags 1–3 identify these fields in saved data, so renumbering them breaks reading files
        /// written earlier.
        /// </summary>
        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedBorder;
        [ProtoMember(2)]
        public int LastAppliedTemplatedBorderId;
        [ProtoMember(3)]
        public BorderOptions LastAppliedCustomBorder;
    }
}
