using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from another database of this program: the text in handhistory.hh,
    /// keyed by hh_id and dated by date_played.
    /// </summary>
    public class TELVAREL3Service : SideTrackerServiceBase
    {
        private static readonly HandTable[] HandTables = { new HandTable("handhistory", "hh_id", "hh", "date_played") };

        public TELVAREL3Service()
        {
        }

        public TELVAREL3Service(string databaseName, ServerConnection sc) : base(databaseName, sc)
        {
        }

        protected override HandTable[] Tables => HandTables;

        protected override bool IsDatabaseType(NpgsqlConnection conn)
        {
            return DatabaseService.IsCalsaLia3Database(conn);
        }
    }
}
