using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stored profile for a type of player. Only its MultiEntity part (id, name, description,
    /// pack) is used; it is kept so that files holding one (MultiEntity subtype tag 15) still load.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PlayerTypeProfile : MultiEntity
    {
    }
}
