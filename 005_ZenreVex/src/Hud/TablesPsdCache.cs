using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Statistics of the players gathered only from the hands played at one table window ("table
    /// stats mode" of the HUD). They are built from the auto-imported hands of the window and
    /// dropped when the window closes.
    /// </summary>
    public class TablesPsdCache
    {
        private readonly Dictionary<TablePsdCacheId, Dictionary<string, PlayerStatisticsData>> _data =
            new Dictionary<TablePsdCacheId, Dictionary<string, PlayerStatisticsData>>();

        private readonly object _lock = new object();

        public TablesPsdCache()
        {
            global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
        }

        /// <summary>
        /// The player's statistics at the table, or null when no hand of the player has been seen
        /// there.
        /// </summary>
        public PlayerStatisticsData FindPsd(TablePsdCacheId id, string nickname)
        {
            lock (_lock)
            {
                if (_data.TryGetValue(id, out var players) && players.TryGetValue(nickname, out var psd))
                    return psd;
                return null;
            }
        }

        /// <summary>
        /// Adds a processed hand played at the table to the statistics of its players.
        /// </summary>
        public void AddHand(Hand hand)
        {
            if (hand == null)
                throw new ArgumentNullException(nameof(hand));
            if (hand.TableHwnd == IntPtr.Zero || hand.GameTypeOption == null)
                return;

            var id = new TablePsdCacheId { TableHwnd = hand.TableHwnd, IsZoom = hand.IsZoom };
            var graph = global::Common.Workflow.Get<PreparedFiltersRepository>()?.GetFiltersGraphToImport(hand.GameType);
            var analyzer = new HandAnalyzer(hand, new ActionHitsRanges());

            lock (_lock)
            {
                if (!_data.TryGetValue(id, out var players))
                    _data.Add(id, players = new Dictionary<string, PlayerStatisticsData>());

                foreach (var player in hand.Players)
                {
                    if (!players.TryGetValue(player.Nickname, out var psd))
                        players.Add(player.Nickname, psd = BuildStatsHelper.CreatePsd(player.Nickname.ToNicknameRoom(hand.Room)));

                    psd.TotalHandsCount++;
                    psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id)
                        .IncrementHandsCount()
                        .IncrementAmountWon(player.AmountWonInHand / hand.BBAmount);
                }

                graph?.BuildStats(analyzer, player => players[player.Nickname]);
            }
        }

        /// <summary>
        /// Anonymous tables: a seat whose player left may be taken by someone else under the same
        /// name, so the statistics of every player no longer seated are dropped.
        /// </summary>
        public void RemoveLeavedPlayers(IntPtr tableHwnd, List<string> playersAtTheTable)
        {
            lock (_lock)
            {
                foreach (var players in _data.Where(x => x.Key.TableHwnd == tableHwnd).Select(x => x.Value))
                {
                    foreach (var nickname in players.Keys.Where(x => !playersAtTheTable.Contains(x)).ToList())
                        players.Remove(nickname);
                }
            }
        }

        /// <summary>
        /// Named tables: a player who left keeps the statistics gathered at the table, since a
        /// player who sits down again under the same name is the same player. Only logged.
        /// </summary>
        public void CheckLeavedPlayers(IntPtr tableHwnd, List<string> playersAtTheTable)
        {
            lock (_lock)
            {
                var leaved = _data.Where(x => x.Key.TableHwnd == tableHwnd)
                    .SelectMany(x => x.Value.Keys)
                    .Where(x => !playersAtTheTable.Contains(x))
                    .Distinct()
                    .ToList();
                if (leaved.Count > 0)
                    LogSessions.Hud.LogMessage($"Players left table 0x{tableHwnd.ToInt64():X}: {string.Join(", ", leaved)}");
            }
        }

        public void HandleTableClosed(IntPtr tableHwnd)
        {
            lock (_lock)
            {
                foreach (var id in _data.Keys.Where(x => x.TableHwnd == tableHwnd).ToList())
                    _data.Remove(id);
            }
        }

        private void OnHandAutoImported(Hand hand)
        {
            try
            {
                AddHand(hand);
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogExceptionUnique("in TablesPsdCache.OnHandAutoImported", e);
            }
        }
    }
}
