/*
 * Gathers the cached report data of several players into one PlayerReportData, skipping players
 * whose cached statistics or report data are missing; an empty list yields an empty result.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class PlayerReportDataHelper
    {
        public static PlayerReportData LoadReportHandData(List<NicknameRoom> players)
        {
            var psdCache = Workflow.Get<PsdCache>();
            var result = new PlayerReportData();
            foreach (NicknameRoom player in players)
            {
                PlayerStatisticsData psd = psdCache.GetPsd(player);
                if (psd?.ReportData != null)
                    result.Add(psd.ReportData);
            }

            return result;
        }
    }
}
