using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The colour marker a user gave a player alias.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class AliasColorMarker
    {
        [ProtoMember(1)]
        public int AliasId;

        [ProtoMember(2)]
        public ColorMarker ColorMarker;
    }
}
