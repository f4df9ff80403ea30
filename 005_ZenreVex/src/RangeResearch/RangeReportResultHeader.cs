using System;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The summary of a built range report, stored beside its data: the report as built, the
    /// build's counts and when it was built.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultHeader
    {
        private RangeReportResultHeader()
        {
        }

        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded, int handsProcessed, DateTime dateBuilt)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
            HandsProcessed = handsProcessed;
            DateBuilt = dateBuilt;
        }

        [ProtoMember(1)]
        public RangeReport Report { get; set; }

        [ProtoMember(2)]
        public int PlayersFound { get; set; }

        /// <summary>
        /// Players checked while finding.
        /// </summary>
        [ProtoMember(3)]
        public int PlayersProcessed { get; set; }

        [ProtoMember(4)]
        public int PlayersLoaded { get; set; }

        [ProtoMember(5)]
        public int HandsProcessed { get; set; }

        [ProtoMember(6)]
        public DateTime DateBuilt { get; set; }
    }
}
