/*
 * Gets player statistics data for a nickname in a room, limited to one tournament.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Import.Helpers
{
    public interface IPsdForTournamentSummaryProvider
    {
        PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId);
    }
}
