/*
 * Groups tournament summaries by the tournament type that TournamentType.FromTournamentInfo
 * derives from the tournament info. The summary argument is not used.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentTypeReportGroupPolicy : ITournamentSummaryGroupPolicy
    {
        #region ITournamentSummaryGroupPolicy Members

        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            return DataModel.TournamentType.FromTournamentInfo(tournamentInfo);
        }

        #endregion
    }
}
