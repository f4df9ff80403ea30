using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// What a range report build found: the players in the range and their statistics, for the
    /// report's game type, added up as if they were one player. Stored with protobuf-net.
    /// </summary>
    [ProtoContract]
    public class RangeReportData
    {
        [ProtoMember(1)]
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        [ProtoMember(2)]
        public int GameTypeOptionId;

        /// <summary>
        /// The players' statistics added up; for a report with its own stats (custom filter or
        /// popup), those stats counted over the stored hands.
        /// </summary>
        [ProtoMember(3)]
        public GameTypeStatData Stats;

        public int PlayersFound => Players.Count;
    }
}
