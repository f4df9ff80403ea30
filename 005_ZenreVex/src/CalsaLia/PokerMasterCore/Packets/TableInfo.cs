using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Table and stakes of a PokerMaster room. Amounts are in chips.
    /// </summary>
    [ProtoContract]
    public class TableInfo
    {
        [ProtoMember(1)]
        public long TableId;

        [ProtoMember(2)]
        public int TableSize;

        [ProtoMember(3)]
        public double SmallBlind;

        [ProtoMember(4)]
        public double BigBlind;

        [ProtoMember(5)]
        public double Ante;

        [ProtoMember(6)]
        public double Straddle;

        [ProtoMember(7)]
        public GameRoomTypes GameType;
    }
}
