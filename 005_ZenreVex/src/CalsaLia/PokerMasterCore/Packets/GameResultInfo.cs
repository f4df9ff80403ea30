using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Result of a finished hand, pot by pot.
    /// </summary>
    [ProtoContract]
    public class GameResultInfo
    {
        [ProtoMember(1)]
        public GamePotResultInfo[] StGamePotResultInfo = new GamePotResultInfo[0];
    }
}
