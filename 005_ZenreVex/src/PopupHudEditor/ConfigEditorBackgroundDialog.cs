/*
 * Holds the background dialog's last applied choice as a protobuf-net contract: a template flag
 * with its template id, or a custom background, loaded through its single-file base.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Saves LastAppliedTemplatedBackground and LastAppliedCustomBackground
    /// </summary>
    [ProtoContract]
    public class ConfigEditorBackgroundDialog : SingleFileObject<ConfigEditorBackgroundDialog>
    {
        static ConfigEditorBackgroundDialog _I;
        /// <summary>
        /// The first access creates the instance and calls Load. Later accesses return that same
        /// object.
        /// </summary>
        public static ConfigEditorBackgroundDialog I => _I ?? (_I = new ConfigEditorBackgroundDialog().Load());

        [ProtoMember(1)]
        public bool IsLastAppliedTemplatedBackground;
        [ProtoMember(2)]
        public int LastAppliedTemplatedBackgroundId;
        [ProtoMember(3)]
        public CellBackground LastAppliedCustomBackground;
    }
}
