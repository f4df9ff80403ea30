using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Knows which tournaments' summaries have been processed into the statistics: those stored
    /// under the current import number, and those auto imported since. Clearing the statistics
    /// forgets them all.
    /// </summary>
    public class ProcessedSummariesProvider
    {
        private HashSet<long> _processedTournaments;
        private readonly object _sync = new object();

        public ProcessedSummariesProvider()
        {
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsCleared);
        }

        public bool IsSummaryBuilt(long tournamentId)
        {
            lock (_sync)
            {
                return GetProcessedTournaments().Contains(tournamentId);
            }
        }

        public void HandleSummaryAutoimported(long tournamentId)
        {
            lock (_sync)
            {
                GetProcessedTournaments().Add(tournamentId);
            }
        }

        /// <summary>
        /// Read from the database on first use.
        /// </summary>
        private HashSet<long> GetProcessedTournaments()
        {
            if (_processedTournaments == null)
            {
                _processedTournaments = new HashSet<long>();
                using (var conn = ConnectionProvider.GetOpened())
                using (var cmd = new Npgsql.NpgsqlCommand("SELECT tournament_id FROM tournament_summaries WHERE last_import_nmb = @import_nmb AND tournament_id IS NOT NULL", conn))
                {
                    cmd.Parameters.AddWithValue("import_nmb", DatabaseService.GetIntValue(DatabaseService.ImportNumberKey));
                    using (var dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                            _processedTournaments.Add(System.Convert.ToInt64(dr[0]));
                    }
                }
            }

            return _processedTournaments;
        }

        private void OnStatisticsCleared(object obj)
        {
            lock (_sync)
            {
                _processedTournaments = new HashSet<long>();
            }
        }
    }
}
