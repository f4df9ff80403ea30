/*
 * Keeps one player's report hands in two sorted sets, one for cash hands and one for tournament
 * hands. Each merge takes this instance's lock, so several threads can add to the same report.
 * Whole reports or batches of hands are merged by set union and return this, which lets calls be
 * chained. A single hand is sent to one set or the other by its IsTourney flag.
 */
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class PlayerReportData
    {
        [ProtoBuf.ProtoMember(1)]
        public SortedSet<ReportHandData> CashDatas;

        [ProtoBuf.ProtoMember(2)]
        public SortedSet<ReportHandData> TourneysDatas;

        /// <summary>
        /// Not a ProtoMember: protobuf-net runs the constructor on load, which sets it.
        /// </summary>
        public object LockObject;

        public PlayerReportData()
        {
            LockObject = new object();
            CashDatas = new SortedSet<ReportHandData>();
            TourneysDatas = new SortedSet<ReportHandData>();
        }

        public PlayerReportData Add(PlayerReportData reportData)
        {
            lock (LockObject)
            {
                // A null report leaves both sets unchanged, and the method still returns this.
                if (reportData != null)
                {
                    CashDatas.UnionWith(reportData.CashDatas);
                    TourneysDatas.UnionWith(reportData.TourneysDatas);
                }

                return this;
            }
        }

        public PlayerReportData AddCashData(IEnumerable<ReportHandData> reportHandDatas)
        {
            lock (LockObject)
            {
                if (reportHandDatas != null)
                {
                    CashDatas.UnionWith(reportHandDatas);
                    return this;
                }

                return this;
            }
        }

        public PlayerReportData AddTourneyData(IEnumerable<ReportHandData> reportHandDatas)
        {
            lock (LockObject)
            {
                if (reportHandDatas != null)
                {
                    TourneysDatas.UnionWith(reportHandDatas);
                    return this;
                }

                return this;
            }
        }

        public void Add(ReportHandData reportHandData)
        {
            lock (LockObject)
            {
                // Each hand goes into exactly one set, chosen by IsTourney alone.
                if (reportHandData.IsTourney)
                {
                    TourneysDatas.Add(reportHandData);
                }
                else
                {
                    CashDatas.Add(reportHandData);
                }
            }
        }
    }
}
