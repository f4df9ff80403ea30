using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Picks the report row a tournament belongs to: tournaments with equal group keys share one row.
    /// </summary>
    public interface ITournamentSummaryGroupPolicy
    {
        object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo);
    }
}
