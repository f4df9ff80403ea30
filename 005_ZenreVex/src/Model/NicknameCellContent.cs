using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Cell showing the player's nickname. Registered as a SystemStatCellContent subtype by
    /// ModelModule.LoadProtoMetadata.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class NicknameCellContent : SystemStatCellContent
    {
        /// <summary>
        /// A nickname cell always shows something.
        /// </summary>
        public override bool IsDefault()
        {
            return false;
        }
    }
}
