/*
 * Brings an existing PostgreSQL database up to the current layout by creating the reports,
 * tournament_summaries and heroes tables when they are absent. Each step checks TableExists first,
 * so calling Update on a database that is already current changes nothing.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
    public class UpdateDbHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Update()
        {
            UpdateReports();

            UpdateTournamentSummaries();

            UpdateHeroes();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateReports()
        {
            if (!PgDatabaseHelper.TableExists("reports"))
            {
                // The same layout as the full build makes (CreateDatabaseQueries.BuildDatabase).
                QueryExtensions.ExecuteNonQuery(@" CREATE TABLE reports
            (
                report_id integer PRIMARY KEY,
                header bytea,
                data bytea
            );");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateTournamentSummaries()
        {
            if (!PgDatabaseHelper.TableExists("tournament_summaries"))
            {
                // The key_value counters are seeded with '0' only together with creating the
                // table, so they are inserted once; this statement depends on the key_value table
                // already existing.
                QueryExtensions.ExecuteNonQuery(@"
            CREATE TABLE tournament_summaries
            (
                id serial PRIMARY KEY,
                tournament_id bigint    ,
                room_id smallint,
                summary text,                
                data bytea,
                last_import_nmb integer
            ); 

            INSERT INTO key_value VALUES
            ('max_imported_summary_id','0'),
            ('tournament_summaries_count','0'),
            ('tournament_summaries_built_count','0');

CREATE INDEX room_tournament_idx on tournament_summaries (room_id, tournament_id);
CREATE INDEX last_import_nmb_trny_idx ON tournament_summaries (last_import_nmb);
");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateHeroes()
        {
            // Creates the heroes table with a nickname, room and hero id per row when it is
            // missing.
            if (!PgDatabaseHelper.TableExists("heroes"))
            {
                QueryExtensions.ExecuteNonQuery(@"CREATE TABLE heroes
            (
                id serial PRIMARY KEY,
                nickname text,
                room_id smallint,
                heroId smallint
            );");
            }
        }
    }
}
