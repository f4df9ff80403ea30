/*
 * Collects the hand records that belong to a winnings row's tournaments. GetReportHandDatas lazily
 * walks TounamentsIds and pulls each tournament's entries from the player's TourneysDatas. It
 * keeps only the entries that pass the optional hand filter, and GetHandsIds projects those
 * entries to their hand ids.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using NCalc;

namespace ZenreVex.DataView
{
    public class TournamentWinningsRow
    {
        public object Title { get; set; }
        public List<long> TounamentsIds { get; set; }
        public TournamentsWinData WinningsData { get; set; }
        public TournamentsPlacesData PlacesData { get; set; }
        public Currencies Currency { get; set; }

        public IEnumerable<int> GetHandsIds(PlayerReportData playerReportData, ReportFilter filter)
        {
            return GetReportHandDatas(playerReportData, filter).Select(x => x.HandId).NotEqual(0);
        }

        public IEnumerable<ReportHandData> GetReportHandDatas(PlayerReportData playerReportData, ReportFilter filter)
        {
            // Because this is an iterator, the null check runs only on first enumeration, and it
            // yields an empty sequence rather than throwing.
            if (playerReportData == null)
                yield break;

            // A tournament id listed twice yields its hands twice. TounamentsIds must be non-null
            // once enumeration starts.
            foreach (var tounamentsId in TounamentsIds)
            {
                var reportHandDatas = playerReportData.TourneysDatas
                                                      .Where(x => x.TournamentId == tounamentsId)
                                                      .ToList();
                
                foreach (var reportHandData in reportHandDatas)
                {
                    // A missing filter or a missing hand filter lets every hand through.
                    if (filter?.ReportHandDataFilter == null || filter.ReportHandDataFilter.Hits(reportHandData))
                    {
                        yield return reportHandData;
                    }
                }
            }
        }
    }
}
