using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Cell showing the player's cash win rate (bb/100) in PositiveColor or NegativeColor.
    /// Registered as a TextCellContent subtype by ModelModule.LoadProtoMetadata.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class CashWinRateCellContent : TextCellContent
    {
        [ProtoMember(1)]
        public string PositiveColor;

        [ProtoMember(2)]
        public string NegativeColor;
    }
}
