using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from a Holdem Manager 2 database. The raw text of each hand is in
    /// handhistories.handhistory, keyed by handhistory_id and dated by handtimestamp; such a
    /// database is told by its handhistories and players tables.
    /// </summary>
    public class HM2Service : SideTrackerServiceBase
    {
        private static readonly HandTable[] HandTables = { new HandTable("handhistories", "handhistory_id", "handhistory", "handtimestamp") };

        public HM2Service()
        {
        }

        public HM2Service(string databaseName, ServerConnection sc) : base(databaseName, sc)
        {
        }

        protected override HandTable[] Tables => HandTables;

        protected override bool IsDatabaseType(NpgsqlConnection conn)
        {
            return PgDatabaseHelper.TablesExists("handhistories", "players", conn);
        }
    }
}
