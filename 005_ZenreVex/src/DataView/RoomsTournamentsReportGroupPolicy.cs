/*
 * Groups tournament summaries by their tournament's room and ignores the summary itself.
 * Tournaments from the same room share one group key.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class RoomsTournamentsReportGroupPolicy : ITournamentSummaryGroupPolicy
    {
        #region ITournamentSummaryGroupPolicy Members

        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            return tournamentInfo.Room;
        }

        #endregion
    }
}
