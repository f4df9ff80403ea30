using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A saved popup, opened from the HUD on a player's stats.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PopupProfile : MultiEntity, IHasPopup
    {
        [ProtoMember(1)]
        public Popup Popup { get; set; } = new Popup();
    }
}
