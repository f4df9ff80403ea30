using System.Collections.Generic;
using System.IO;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
    /// <summary>
    /// Stored tournament summaries not yet built into statistics: those after the last built id
    /// whose import number is not the current one. Counts are kept in key_value.
    /// </summary>
    public class UnbuiltTournamentSummariesProvider
    {
        public const string MaxImportedSummaryIdKey = "max_imported_summary_id";
        public const string SummariesCountKey = "tournament_summaries_count";
        public const string SummariesBuiltCountKey = "tournament_summaries_built_count";

        public IEnumerable<TournamentSummaryDbData> GetUnbuiltSummaries()
        {
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(
                "SELECT id, data FROM tournament_summaries WHERE id > @max_id AND last_import_nmb IS DISTINCT FROM @import_nmb ORDER BY id", conn))
            {
                cmd.Parameters.AddWithValue("max_id", DatabaseService.GetIntValue(MaxImportedSummaryIdKey));
                cmd.Parameters.AddWithValue("import_nmb", DatabaseService.GetIntValue(DatabaseService.ImportNumberKey));
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TournamentSummaryParseData data;
                        using (var stream = new MemoryStream((byte[])reader[1]))
                            data = ProtoBuf.Serializer.Deserialize<TournamentSummaryParseData>(stream);

                        yield return new TournamentSummaryDbData { IdInDatabase = reader.GetInt32(0), Data = data };
                    }
                }
            }
        }

        public bool HasAnyUnbuiltSummaries()
        {
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(
                "SELECT 1 FROM tournament_summaries WHERE id > @max_id AND last_import_nmb IS DISTINCT FROM @import_nmb LIMIT 1", conn))
            {
                cmd.Parameters.AddWithValue("max_id", DatabaseService.GetIntValue(MaxImportedSummaryIdKey));
                cmd.Parameters.AddWithValue("import_nmb", DatabaseService.GetIntValue(DatabaseService.ImportNumberKey));
                return cmd.ExecuteScalar() != null;
            }
        }

        public bool HasAnyBuiltSummary()
        {
            return DatabaseService.GetIntValue(SummariesBuiltCountKey) > 0;
        }

        public void MarkMaxSummaryIdBuilt(int summaryId)
        {
            DatabaseService.SetValue(MaxImportedSummaryIdKey, summaryId);
        }

        public void IncrementSummariesBuiltCount(int count)
        {
            DatabaseService.IncrementValue(SummariesBuiltCountKey, count);
        }

        public void IncrementSummariesCount(int count)
        {
            DatabaseService.IncrementValue(SummariesCountKey, count);
        }
    }
}
