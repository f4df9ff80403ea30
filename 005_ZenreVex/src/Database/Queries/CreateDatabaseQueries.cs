/*
 * Returns PostgreSQL script text for setting up a new database; the only method that runs SQL
 * itself is UpdateDatabase, which does so through a helper. The scripts depend on one another.
 * CreateDatabase makes the database, and CreateLanguage registers plpgsql, the language
 * BuildDatabase's functions are written in. BuildDatabase then creates the tables, indexes and two
 * upsert functions. PostBuild alters player_pdi and seeds key_value, so BuildDatabase's tables
 * must exist first.
 */
namespace ZenreVex.Database.Queries
{
    using JetBrains.Annotations;

    public class CreateDatabaseQueries
    {
        /// <summary>
        /// The name is wrapped in double quotes, so PostgreSQL keeps its case exactly; the database
        /// uses UTF8 encoding on the default tablespace, and a connection limit of -1 means no
        /// limit.
        /// </summary>
        [NotNull]
        public static string CreateDatabase(string dbName)
        {
            return string.Format(@"
                CREATE DATABASE ""{0}"" WITH 
                ENCODING = 'UTF8' TABLESPACE = pg_default 
                CONNECTION LIMIT = -1;", dbName);
        }

        /// <summary>
        /// Creates a C handler function from the plpgsql library under $libdir, then declares the
        /// plpgsql language on top of that handler; both plain CREATE statements fail if their
        /// object already exists.
        /// </summary>
        [NotNull]
        public static string CreateLanguage()
        {
            return @"
                CREATE FUNCTION plpgsql_call_handler () RETURNS language_handler
                    AS '$libdir/plpgsql', 'plpgsql_call_handler'
                    LANGUAGE c;

                CREATE TRUSTED PROCEDURAL LANGUAGE plpgsql HANDLER plpgsql_call_handler;";
        }

        /// <summary>
        /// The script goes through string.Format with no arguments, so any literal brace added to
        /// it must be doubled or Format throws at run time. handhistory and tournament_summaries
        /// each carry an indexed last_import_nmb column, and tournament_summaries is also indexed
        /// on (room_id, tournament_id) for per-room tournament lookups. update_player and
        /// update_imported_file share one loop: UPDATE the matching row and return if one was
        /// found, otherwise INSERT and return. A unique_violation raised by the INSERT is
        /// swallowed, so the loop tries the UPDATE again. Both functions are assigned to the
        /// postgres role, which must exist.
        /// </summary>
        [NotNull]
        public static string BuildDatabase()
        {
            return string.Format(@"

            
            CREATE TABLE handhistory
            (
                hh_id serial PRIMARY KEY,
                date_played timestamp without time zone,
                room_id smallint,
                gamenumber bigint,
                hh text,
                last_import_nmb integer DEFAULT 0
            );

            CREATE TABLE player_pdi
            (
                id serial PRIMARY KEY,
                nickname text,
                room_id integer,
                pdi bytea,                 
                pdi_map bytea,
                winnings_summary bytea,
                hands_count integer
            );

            CREATE TABLE key_value
            (
                key text PRIMARY KEY,
                value text
            );

            CREATE TABLE players
            (
                player_id serial,
                room_id integer,
                nickname text,
                vpip_cases integer DEFAULT 0,
                pfr_cases integer  DEFAULT 0,
                vpip_opps integer DEFAULT 0,
                limp_cases integer  DEFAULT 0,
                limp_opps integer DEFAULT 0,
                hands integer DEFAULT 0
            );

            CREATE TABLE filters_ids
            (
                long_id integer,
                short_id integer
            );

            CREATE TABLE filter_groups_ids
            (
                long_id integer,
                short_id integer
            );

            CREATE TABLE imported_files
            (
                file_path text,
                last_modified_date timestamp without time zone,
                file_size bigint
            );

            CREATE TABLE reports
            (
                report_id integer PRIMARY KEY,
                header bytea,
                data bytea
            );

            CREATE TABLE tournament_summaries
            (
                id serial PRIMARY KEY,
                tournament_id bigint,
                room_id smallint,
                summary text,                
                data bytea,
                last_import_nmb integer
            );

            CREATE TABLE heroes
            (
                id serial PRIMARY KEY,
                nickname text,
                room_id smallint,
                heroId smallint
            );



            CREATE INDEX room_nickname ON players (nickname, room_id);
            CREATE INDEX nickname_room ON player_pdi (nickname, room_id);
            CREATE INDEX room_gamenumber ON handhistory (room_id,gamenumber);
            CREATE INDEX last_import_nmb_idx ON handhistory (last_import_nmb);
            CREATE INDEX date_played_idx on handhistory (date_played);
            CREATE INDEX file_path_idx on imported_files (file_path);
            CREATE INDEX room_tournament_idx on tournament_summaries (room_id, tournament_id);
            CREATE INDEX last_import_nmb_trny_idx ON tournament_summaries (last_import_nmb);

              CREATE OR REPLACE FUNCTION update_player(room_id integer, nickname text, vpip real, pfr real, hands integer)
              RETURNS void AS
            $BODY$BEGIN
                    LOOP
                        UPDATE players SET players.vpip = $3, players.pfr = $4, players.hands = $5 WHERE players.room_id = $1 AND players.nickname = $2;
                        IF found THEN
                            RETURN;
                        END IF;
                        BEGIN
                            INSERT INTO players VALUES (nextval('player_id_sec'),room_id,nickname,vpip,pfr,hands);
                            RETURN;
                        EXCEPTION WHEN unique_violation THEN
                        END;
                    END LOOP;
                END;$BODY$
              LANGUAGE plpgsql VOLATILE
              COST 100;
            ALTER FUNCTION update_player(integer, text, real, real, integer)
              OWNER TO postgres;

            CREATE OR REPLACE FUNCTION update_imported_file(filepath text, lastmodifieddate timestamp, filesize bigint)
              RETURNS void AS
            $BODY$BEGIN
                    LOOP
                        UPDATE imported_files SET last_modified_date = lastmodifieddate, file_size = filesize WHERE file_path = filepath;
                        IF found THEN
                            RETURN;
                        END IF;
                        BEGIN
                            INSERT INTO imported_files VALUES (filepath, lastmodifieddate, filesize);
                            RETURN;
                        EXCEPTION WHEN unique_violation THEN
                        END;
                    END LOOP;
                END;$BODY$
              LANGUAGE plpgsql VOLATILE
              COST 100;
            ALTER FUNCTION update_imported_file(text, timestamp, bigint)
              OWNER TO postgres;
            
            ");
        }

        /// <summary>
        /// Adds player_pdi.winnings_summary only where it is missing; after BuildDatabase the
        /// column is already present and nothing changes.
        /// </summary>
        public static void UpdateDatabase()
        {
            global::Common.PgDatabaseHelper.AddColumnIfNotExists("player_pdi", "winnings_summary", "bytea");
        }

        /// <summary>
        /// STORAGE EXTERNAL keeps large pdi values out of line and uncompressed, as PostgreSQL
        /// defines it. The insert seeds the counters at '0', both consistency flags at '1' and
        /// import_nmb at '1'. Because key is the primary key of key_value, running this script a
        /// second time fails on the first duplicate key.
        /// </summary>
        [NotNull]
        public static string PostBuild()
        {
            return @"            
            ALTER TABLE player_pdi ALTER COLUMN pdi SET STORAGE EXTERNAL;

            INSERT INTO key_value VALUES
            ('dbversion', '20160521'),
            ('import_nmb', '1'),
            ('built_hands_count','0'),
            ('hh_count','0'),
            ('hh_id_of_last_built_hand','0'),
            ('max_imported_summary_id','0'),
            ('tournament_summaries_count','0'),
            ('tournament_summaries_built_count','0'),
            ('is_handhistory_consistent','1'),
            ('is_players_pdi_consistent','1'),
            ('min_date_played',''),
            ('max_date_played','');
";
        }
    }
}
