using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Players' statistics data read from player_pdi and kept in memory. Statistics changed by auto
    /// import carry IsChangedByAutoImport until they are written back.
    /// </summary>
    public class PsdCache : KeyValueCache<NicknameRoom, PlayerStatisticsData>
    {
        public PsdCache() : this(new PsdFromDatabaseProvider())
        {
        }

        public PsdCache(PsdFromDatabaseProvider provider) : base(provider.GetPsd)
        {
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsCleared);
        }

        /// <summary>
        /// The cached statistics of the player, read from the database on first use; null when the
        /// player has none.
        /// </summary>
        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            return GetItem(player);
        }

        /// <summary>
        /// Writes the player's cached statistics as the player's only player_pdi row. Nothing
        /// happens when the player is not cached.
        /// </summary>
        public void SavePsd(NicknameRoom player)
        {
            var psd = FindItem(player);
            if (psd == null)
                return;

            Save(new[] { psd });
        }

        /// <summary>
        /// Writes every cached player.
        /// </summary>
        public void FlushAllItems()
        {
            Save(GetCachedItems());
        }

        /// <summary>
        /// Writes the players whose statistics auto import changed since the last flush.
        /// </summary>
        public void FlushChangedByAutoImport()
        {
            Save(GetCachedItems().Where(x => x.IsChangedByAutoImport).ToList());
        }

        public bool HasChangedAfterAutoImport()
        {
            return GetCachedItems().Any(x => x.IsChangedByAutoImport);
        }

        private List<PlayerStatisticsData> GetCachedItems()
        {
            lock (CachedItems)
            {
                return CachedItems.Values.Where(x => x != null).ToList();
            }
        }

        /// <summary>
        /// Replaces the stored rows of each player by one row with the merged statistics, all in one
        /// transaction, and then clears the players' auto import flag.
        /// </summary>
        private static void Save(ICollection<PlayerStatisticsData> psds)
        {
            if (psds.Count == 0)
                return;

            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                foreach (var psd in psds)
                {
                    lock (psd)
                    {
                        using (var delete = new NpgsqlCommand("DELETE FROM player_pdi WHERE nickname = @nickname AND room_id = @room_id", conn))
                        {
                            delete.Parameters.AddWithValue("nickname", psd.Player.Nickname);
                            delete.Parameters.AddWithValue("room_id", (int)psd.Player.Room);
                            delete.ExecuteNonQuery();
                        }

                        using (var insert = new NpgsqlCommand(
                            @"INSERT INTO player_pdi (room_id, nickname, pdi, pdi_map, winnings_summary, hands_count)
                              VALUES (@room_id, @nickname, @pdi, @pdi_map, @winnings_summary, @hands_count)", conn))
                        {
                            insert.Parameters.AddWithValue("room_id", (int)psd.Player.Room);
                            insert.Parameters.AddWithValue("nickname", psd.Player.Nickname);
                            insert.Parameters.AddWithValue("pdi", NpgsqlDbType.Bytea, ProtoHelper.SerializeToBytes(psd));
                            insert.Parameters.AddWithValue("pdi_map", NpgsqlDbType.Bytea, PsdStatMapHelper.GetMapBytes(psd));
                            insert.Parameters.AddWithValue("winnings_summary", NpgsqlDbType.Bytea, ProtoHelper.SerializeToBytes(psd.WinnningsSummary));
                            insert.Parameters.AddWithValue("hands_count", psd.WinnningsSummary.TotalHandsCount);
                            insert.ExecuteNonQuery();
                        }
                    }
                }

                transaction.Commit();
            }

            foreach (var psd in psds)
                psd.IsChangedByAutoImport = false;
        }

        private void OnStatisticsCleared(object obj)
        {
            Clear();
        }
    }
}
