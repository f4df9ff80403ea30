using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A saved HUD: the popup laid out around each player's seat.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class HudProfile : MultiEntity, IHasPopup
    {
        [ProtoMember(1)]
        public Popup Popup { get; set; } = new Popup();
    }
}
