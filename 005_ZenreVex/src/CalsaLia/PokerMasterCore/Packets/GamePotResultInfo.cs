using System.Linq;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// One pot of a finished hand: its winners and, at the same index, each winner's share.
    /// </summary>
    [ProtoContract]
    public class GamePotResultInfo
    {
        [ProtoMember(1)]
        public UserInfo[] StUserWiner = new UserInfo[0];

        [ProtoMember(2)]
        public long[] LUserPots = new long[0];

        /// <summary>
        /// The same pot repeated: the same winners with the same shares.
        /// </summary>
        public bool IsDuplicate(GamePotResultInfo other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return StUserWiner.Select(x => x?.Uuid).SequenceEqual(other.StUserWiner.Select(x => x?.Uuid)) &&
                   LUserPots.SequenceEqual(other.LUserPots);
        }
    }
}
