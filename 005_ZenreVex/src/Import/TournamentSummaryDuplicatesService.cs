using Common;
using Npgsql;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public class TournamentSummaryDuplicatesService
    {
        /// <summary>
        /// True when a summary of this tournament of the room is already stored.
        /// </summary>
        public bool IsImported(long tournamentId, Rooms room)
        {
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT 1 FROM tournament_summaries WHERE room_id = @room_id AND tournament_id = @tournament_id LIMIT 1", conn))
            {
                cmd.Parameters.AddWithValue("room_id", (short)room);
                cmd.Parameters.AddWithValue("tournament_id", tournamentId);
                return cmd.ExecuteScalar() != null;
            }
        }
    }
}
