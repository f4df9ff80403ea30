using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from a PokerTracker 4 database. Cash and tournament hands are kept
    /// apart: the raw text is in cash_hand_histories.history and tourney_hand_histories.history,
    /// keyed by id_hand, and the date of each hand is date_played in cash_hand_summary and
    /// tourney_hand_summary. Cash hands are returned before tournament hands.
    /// </summary>
    public class PT4Service : SideTrackerServiceBase
    {
        private static readonly HandTable[] HandTables =
        {
            new HandTable("cash_hand_histories h", "h.id_hand", "h.history", "s.date_played", " JOIN cash_hand_summary s ON s.id_hand = h.id_hand"),
            new HandTable("tourney_hand_histories h", "h.id_hand", "h.history", "s.date_played", " JOIN tourney_hand_summary s ON s.id_hand = h.id_hand")
        };

        public PT4Service()
        {
        }

        public PT4Service(string databaseName, ServerConnection sc) : base(databaseName, sc)
        {
        }

        protected override HandTable[] Tables => HandTables;

        protected override bool IsDatabaseType(NpgsqlConnection conn)
        {
            return PgDatabaseHelper.TablesExists("cash_hand_histories", "tourney_hand_histories", conn);
        }
    }
}
