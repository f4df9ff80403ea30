using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Server message with the new state of a game room, as received by the user with Uuid.
    /// </summary>
    [ProtoContract]
    public class SCGameRoomStateChange
    {
        [ProtoMember(1)]
        public long Uuid;

        [ProtoMember(2)]
        public HandStateInfo HandStateInfo;

        public long GameNumber => HandStateInfo.FullGameNumber;

        public override string ToString()
        {
            return $"#{HandStateInfo?.FullGameNumber} {HandStateInfo?.HandState} {HandStateInfo?.Street} [{HandStateInfo?.Board}] uuid {Uuid}";
        }
    }
}
