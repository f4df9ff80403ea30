/*
 * Combines per-player statistics for a group of nickname/room pairs treated as one alias, and
 * looks up aliases flagged for HUD integration. Player statistics come from the PsdCache resolved
 * through Workflow, and base stats come from a PlayersBaseStatsRepository. The alias list comes
 * from a repository resolved once in the static constructor. Merging clones the first player whose
 * statistics are present and folds the remaining players into that clone.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

#endregion

namespace ZenreVex.Database
{
    public static class AliasHelper
    {
        // ReSharper disable once InconsistentNaming
        private static Repository<PlayerAlias> aliases;

        public static async Task<PlayerStatisticsData> GetPlayersPsdAsync(this List<NicknameRoom> players)
        {
            // Runs the synchronous merge as a task so callers can await it.
            return await Task.Factory.StartNew(() => GetPlayersPsd(players));
        }

        public static PlayerStatisticsData GetPlayersPsd(List<NicknameRoom> players)
        {
            PlayerStatisticsData result = null;
            var cashReportDatas = new List<ReportHandData>();
            var tourneyReportDatas = new List<ReportHandData>();

            // A single player skips merging and returns the cached object itself, not a copy; an
            // empty list never enters the loop and returns null, as does a list whose players all
            // lack cached data.
            if (players.Count == 1)
                return Workflow.Get<PsdCache>().GetPsd(players[0]);

            foreach (NicknameRoom player in players)
            {
                PlayerStatisticsData data = Workflow.Get<PsdCache>().GetPsd(player);

                if (data == null)
                    continue;

                if (result == null)
                {
                    // The clone is taken under a lock on the cached object. Player is then cleared
                    // and AliasPlayers set to a copy of the input list, since the result stands
                    // for the whole group.
                    lock (data)
                    {
                        result = data.CloneByProto();
                    }

                    result.Player = default;
                    result.AliasPlayers = players.ToList();
                }
                else
                {
                    // Later players are added into the clone, and their report rows are gathered
                    // and added once after the loop, so only players after the first feed these
                    // two lists.
                    result.AddData(data, false);
                    if (data.ReportData != null)
                    {
                        if (data.ReportData.CashDatas.Count > 0)
                        {
                            cashReportDatas.AddRange(data.ReportData.CashDatas);
                        }

                        if (data.ReportData.TourneysDatas.Count > 0)
                        {
                            tourneyReportDatas.AddRange(data.ReportData.TourneysDatas);
                        }
                    }
                }
            }

            if (cashReportDatas.Count > 0 || tourneyReportDatas.Count > 0)
                result?.AddReportData(cashReportDatas, tourneyReportDatas);

            return result;
        }

        public static List<PlayerAlias> AllIntegratedAliases
        {
            // Builds a new list on each call.
            get { return aliases.ListObjects.Where(x => x.IntegrateIntoHud).ToList(); }
        }

        public static BaseStats GetAliasBaseStats(List<NicknameRoom> players,
            PlayersBaseStatsRepository baseStatsRepository)
        {
            // A null repository falls back to the one registered in Workflow; players without base
            // stats are skipped, so an empty or unmatched list yields an empty BaseStats.
            if (baseStatsRepository == null)
                baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();

            var result = new BaseStats();
            foreach (NicknameRoom nicknameRoom in players)
            {
                BaseStats baseStats = baseStatsRepository.Get(nicknameRoom.Nickname, nicknameRoom.Room);
                if (baseStats == null)
                    continue;
                result.Add(baseStats);
            }

            return result;
        }

        public static PlayerAlias FindIntegratedAlias(string nickname, Rooms room)
        {
            // The nickname must match exactly and in the same room; returns the first integrated
            // alias found, or null.
            return aliases.ListObjects.FirstOrDefault(x =>
                x.IntegrateIntoHud && x.Players.Any(y => y.Nickname == nickname && y.Room == room));
        }

        public static IEnumerable<PlayerAlias> IntegratedAliasesContaining(NicknameRoom player)
        {
            return aliases.ListObjects.Where(x => x.IntegrateIntoHud && x.Contains(player));
        }

        public static void SubscribeOnAliasChange(Action<PlayerAlias> action)
        {
            MultiEntityHelper.SubscribeOnMultiEntityChanged(action);
        }

        /// <summary>
        /// Runs before the class is first used, so the alias repository must already be registered
        /// in Workflow by then.
        /// </summary>
        static AliasHelper()
        {
            aliases = Workflow.Get<Repository<PlayerAlias>>();
        }
    }
}
