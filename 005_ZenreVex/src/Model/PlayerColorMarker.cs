using System;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The colour marker a user gave a player.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PlayerColorMarker
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public ColorMarker ColorMarker;
    }
}
