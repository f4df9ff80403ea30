using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from a Holdem Manager 1 database. The raw text of each hand is in
    /// pokerhands.handhistory, keyed by pokerhand_id and dated by handtimestamp; such a database is
    /// told by its pokerhands and players tables.
    /// </summary>
    public class HM1Service : SideTrackerServiceBase
    {
        private static readonly HandTable[] HandTables = { new HandTable("pokerhands", "pokerhand_id", "handhistory", "handtimestamp") };

        public HM1Service()
        {
        }

        public HM1Service(string databaseName, ServerConnection sc) : base(databaseName, sc)
        {
        }

        protected override HandTable[] Tables => HandTables;

        protected override bool IsDatabaseType(NpgsqlConnection conn)
        {
            return PgDatabaseHelper.TablesExists("pokerhands", "players", conn);
        }
    }
}
