using System.Collections.Generic;
using System.Linq;
using CalsaLiaLive;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// State of the hand running at a PokerMaster table. PlayerHandStateInfos holds one entry
    /// per seat in seat order; an empty seat has an entry without a user, or none. Street is
    /// null while the hand has no betting street, Board holds the dealt board cards, two
    /// characters per card. StGameResultInfo is set once the hand is decided.
    /// </summary>
    [ProtoContract]
    public class HandStateInfo
    {
        [ProtoMember(1)]
        public TableInfo TableInfo;

        [ProtoMember(2)]
        public long FullGameNumber;

        [ProtoMember(3)]
        public HandStates HandState;

        [ProtoMember(4)]
        public Street? Street;

        [ProtoMember(5)]
        public string Board;

        [ProtoMember(6)]
        public bool HasStraddle;

        [ProtoMember(7)]
        public List<PMPlayerHandStateInfo> PlayerHandStateInfos = new List<PMPlayerHandStateInfo>();

        [ProtoMember(8)]
        public GameResultInfo StGameResultInfo;

        /// <summary>
        /// Seats where a user sits.
        /// </summary>
        public IEnumerable<PMPlayerHandStateInfo> PlayerHandStateInfosNotEmpty => PlayerHandStateInfos.Where(x => x?.UserInfo != null);

        public PMPlayerHandStateInfo FindHero(long uuid)
        {
            return PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.IsHero(uuid));
        }

        /// <summary>
        /// The player still in the hand under this nickname. Null when nobody by that name plays
        /// the hand now, including a player who has folded.
        /// </summary>
        public PMPlayerHandStateInfo FindPlayer(string nickname)
        {
            return PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.Nickname == nickname && x.IsPlaying && x.GameState != UserGameStates.Fold);
        }
    }
}
