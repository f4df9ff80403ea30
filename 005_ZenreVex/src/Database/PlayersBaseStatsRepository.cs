using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Keeps every player's base stats from the players table in memory. Hands imported later add
    /// to them through UpdateBaseStats, and FlushChanges writes the players that changed.
    /// </summary>
    public class PlayersBaseStatsRepository : IBaseStatsProvider
    {
        private readonly Dictionary<NicknameRoom, BaseStats> _players = new Dictionary<NicknameRoom, BaseStats>();
        private readonly HashSet<NicknameRoom> _changedPlayers = new HashSet<NicknameRoom>();
        private readonly ManualResetEvent _loadedEvent = new ManualResetEvent(false);
        private readonly object _sync = new object();

        /// <summary>
        /// The instance registered in the workflow.
        /// </summary>
        public static PlayersBaseStatsRepository Instance => Workflow.Get<PlayersBaseStatsRepository>();

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Reads every row of the players table; rows of the same player are added together.
        /// Publishes PlayerBaseStatsLoaded with the number of players, and releases
        /// WaitLoadingPlayers even when reading fails.
        /// </summary>
        public void Load()
        {
            LogSessions.Database.EnterMethod("PlayersBaseStatsRepository.Load");
            int count;
            try
            {
                var rows = "SELECT room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands FROM players"
                    .ExecuteQuery(dr => new KeyValuePair<NicknameRoom, BaseStats>(
                        dr[1].ToString().ToNicknameRoom((Rooms)Convert.ToInt32(dr[0])),
                        new BaseStats
                        {
                            VpipCases = Convert.ToInt32(dr[2]),
                            PfrCases = Convert.ToInt32(dr[3]),
                            VpipOpps = Convert.ToInt32(dr[4]),
                            LimpCases = Convert.ToInt32(dr[5]),
                            LimpOpps = Convert.ToInt32(dr[6]),
                            Hands = Convert.ToInt32(dr[7])
                        }));

                lock (_sync)
                {
                    _players.Clear();
                    _changedPlayers.Clear();
                    foreach (var row in rows)
                    {
                        BaseStats stats;
                        if (_players.TryGetValue(row.Key, out stats))
                            stats.Add(row.Value);
                        else
                            _players.Add(row.Key, row.Value);
                    }

                    count = _players.Count;
                    IsLoaded = true;
                }
            }
            finally
            {
                _loadedEvent.Set();
                LogSessions.Database.LeaveMethod("PlayersBaseStatsRepository.Load");
            }

            Workflow.EventAggregator.GetEvent<PlayerBaseStatsLoaded>().Publish(count);
        }

        /// <summary>
        /// Blocks until Load has run.
        /// </summary>
        public void WaitLoadingPlayers()
        {
            _loadedEvent.WaitOne();
        }

        /// <summary>
        /// Null when the player has no base stats.
        /// </summary>
        public BaseStats Get(string nickname, Rooms room)
        {
            lock (_sync)
            {
                return _players.GetValue(nickname.ToNicknameRoom(room));
            }
        }

        /// <summary>
        /// Adds one hand of the player to the stored counts; the change stays in memory until
        /// FlushChanges.
        /// </summary>
        public void UpdateBaseStats(PlayerLightParseData data, Rooms room)
        {
            var player = data.Nickname.ToNicknameRoom(room);
            lock (_sync)
            {
                BaseStats stats;
                if (!_players.TryGetValue(player, out stats))
                    _players.Add(player, stats = new BaseStats());
                stats.Hands++;
                if (data.VpipOpp)
                    stats.VpipOpps++;
                if (data.DidVpip)
                    stats.VpipCases++;
                if (data.DidPfr)
                    stats.PfrCases++;
                if (data.LimpOpp)
                    stats.LimpOpps++;
                if (data.DidLimp)
                    stats.LimpCases++;

                _changedPlayers.Add(player);
            }
        }

        /// <summary>
        /// Writes the players changed since the last flush in one transaction: a player's row is
        /// updated, or added when it has none.
        /// </summary>
        public void FlushChanges()
        {
            lock (_sync)
            {
                if (_changedPlayers.Count == 0)
                    return;

                using (var conn = ConnectionProvider.GetOpened())
                using (var transaction = conn.BeginTransaction())
                {
                    foreach (var player in _changedPlayers)
                    {
                        var stats = _players[player];
                        using (var update = CreateCommand(
                            @"UPDATE players SET vpip_cases = @vpip_cases, pfr_cases = @pfr_cases, vpip_opps = @vpip_opps,
                                limp_cases = @limp_cases, limp_opps = @limp_opps, hands = @hands
                              WHERE room_id = @room_id AND nickname = @nickname", conn, player, stats))
                        {
                            if (update.ExecuteNonQuery() > 0)
                                continue;
                        }

                        using (var insert = CreateCommand(
                            @"INSERT INTO players (room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands)
                              VALUES (@room_id, @nickname, @vpip_cases, @pfr_cases, @vpip_opps, @limp_cases, @limp_opps, @hands)", conn, player, stats))
                        {
                            insert.ExecuteNonQuery();
                        }
                    }

                    transaction.Commit();
                }

                _changedPlayers.Clear();
            }
        }

        private static NpgsqlCommand CreateCommand(string query, NpgsqlConnection conn, NicknameRoom player, BaseStats stats)
        {
            var cmd = new NpgsqlCommand(query, conn);
            cmd.Parameters.AddWithValue("room_id", (int)player.Room);
            cmd.Parameters.AddWithValue("nickname", player.Nickname);
            cmd.Parameters.AddWithValue("vpip_cases", stats.VpipCases);
            cmd.Parameters.AddWithValue("pfr_cases", stats.PfrCases);
            cmd.Parameters.AddWithValue("vpip_opps", stats.VpipOpps);
            cmd.Parameters.AddWithValue("limp_cases", stats.LimpCases);
            cmd.Parameters.AddWithValue("limp_opps", stats.LimpOpps);
            cmd.Parameters.AddWithValue("hands", stats.Hands);
            return cmd;
        }
    }
}
