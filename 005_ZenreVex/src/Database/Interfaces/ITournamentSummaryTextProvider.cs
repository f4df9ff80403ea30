/*
 * Looks up the stored summary text of one tournament, given its id and room.
 */
using ZenreVex.Poker;

namespace ZenreVex.Database.Interfaces
{
    public interface ITournamentSummaryTextProvider
    {
        string FindSummaryText(long tournamentId, Rooms room);
    }
}
