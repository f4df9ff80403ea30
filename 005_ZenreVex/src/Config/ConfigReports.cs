/*
 * Persists report screen state separately for cash and tournament reports. It keeps the last
 * filters and date range per report type, the last selected alias and player, and a cap on
 * remembered filters. Each accessor picks the tournament or cash dictionary from a flag, then
 * reads or writes by ReportTypes key.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    public class ConfigReports : SingleFileObject<ConfigReports>
    {
        private static ConfigReports i;

        public static ConfigReports I => i ?? (i = new ConfigReports().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool IsCashReportsSelected;

        [ProtoMember(2)]
        public Dictionary<ReportTypes, ReportFiltersStateInfo> CashReportFilters = new Dictionary<ReportTypes, ReportFiltersStateInfo>();

        [ProtoMember(3)]
        public Dictionary<ReportTypes, ReportFiltersStateInfo> TournamentsReportFilters = new Dictionary<ReportTypes, ReportFiltersStateInfo>();

        [ProtoMember(4)]
        public int LastSelectedAliasId;

        [ProtoMember(5)]
        public NicknameRoom? LastSelectedPlayer;

        [ProtoMember(6)]
        public Dictionary<ReportTypes, ReportDateRange> CashReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();

        [ProtoMember(7)]
        public Dictionary<ReportTypes, ReportDateRange> TournamentsReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();

        /// <summary>
        /// IsRequired makes protobuf-net write the value even at zero; otherwise a saved 0 would be
        /// skipped and the initializer's 10 would come back on load.
        /// </summary>
        [ProtoMember(8, IsRequired = true)]
        public int MaxLastFiltersCount = 10;
        
        /// <summary>
        /// Being a const, this is not part of the serialized data.
        /// </summary>
        public const string ReportFilterFileExtension = ".repf";

        public bool ToBuildReportOn(NicknameRoom nicknameRoom)
        {
            return false;
        }

        public ReportDateRange GetDateRange(ReportTypes reportType, bool isTournamentReport)
        {
            var reportDateRange = (isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges)
                                                    .GetValue(reportType);
            // A missing or null entry becomes a fresh all-time range, which is returned but not
            // stored, so the dictionary stays unchanged until SetDateRange.
            if (reportDateRange == null)
            {
                reportDateRange = new ReportDateRange {AllTime = true};
            }
            return reportDateRange;
        }

        /// <summary>
        /// Cash and tournament ranges are kept apart, so setting one never affects the other for
        /// the same report type.
        /// </summary>
        public void SetDateRange(ReportTypes reportType, ReportDateRange reportDateRange, bool isTournamentReport)
        {
            (isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges)
                .AddOrSet(reportType, reportDateRange);
        }

        public ReportFiltersStateInfo GetLastFiltersInfo(ReportTypes reportType, bool isTourney)
        {
            if (!isTourney)
            {
                // Whatever the lookup yields for an unknown report type goes straight to the
                // caller, with no default like the one GetDateRange supplies.
                return CashReportFilters.GetValue(reportType);
            }

            return TournamentsReportFilters.GetValue(reportType);
        }

        public void SetLastFiltersInfo(ReportTypes reportType, bool isTourney, ReportFiltersStateInfo filtersStateInfo)
        {
            if (!isTourney)
            {
                CashReportFilters.AddOrSet(reportType, filtersStateInfo);
            } else
            {
                TournamentsReportFilters.AddOrSet(reportType, filtersStateInfo);
            }
        }
    }
}
