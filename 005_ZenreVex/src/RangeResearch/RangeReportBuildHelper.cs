/*
 * Finds the players that match a range report and calculates stats over hand histories.
 * FindPlayers checks players in one of two ways. With no expression filters, it takes players from
 * the in-memory player repository. Otherwise it streams each player's serialized stat-map rows
 * from the player_pdi table, merges them until the summed hands_count reaches the player's total,
 * and then evaluates the report expression. IsPlayerMatching applies the room, base-stats and
 * color-marker criteria on both paths. CalculateStats processes every hand-history row in parallel
 * with one helper per thread, merges the per-thread results, and reports progress to a locked
 * observer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Import.Entities;
using ZenreVex.Model;
using ZenreVex.Poker;
using Npgsql;

namespace ZenreVex.RangeResearch
{
	public class RangeReportBuildHelper
	{
		/// <summary>
		/// Both dependencies are resolved once, when the type is first used, and are shared by all
		/// calls.
		/// </summary>
		private static readonly PlayersBaseStatsRepository baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
		private static readonly IColorMarkersProvider colorMarkersProvider = Workflow.Get<IColorMarkersProvider>();

		/// <summary>
		/// Because this is an iterator, nothing here runs, including the argument and loaded-state
		/// checks, until enumeration begins.
		/// </summary>
		public static IEnumerable<NicknameRoom> FindPlayers(RangeReport report, CancellationToken cancellationToken, IRangeReportBuildObserver observer)
		{
			if (report == null)
				throw new ArgumentNullException("report");
			if (!report.BaseStatsRange.IsDefault() || report.IsFish || report.IsReg)
				if (!baseStatsRepository.IsLoaded)
					throw new InvalidOperationException("BaseStatsRepository is not loaded");
			LogSessions.RangeResearch.EnterMethod("FindPlayers");
			GameTypeOption gametOption = ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId);
			bool emptyBaseStatsRange = report.BaseStatsRange.IsDefault();
			PlayersRepository playerRepository = Workflow.Get<PlayersRepository>();
			playerRepository.WaitUntilLoaded();
			var alias = report.AliasId == 0 ? null : report.AliasId.GetEntity<PlayerAlias>();
			// With no filters no database rows are read: each non-hero player, restricted to the
			// alias when one is set, is checked only against the report criteria and the hands
			// range.
			if (report.Expression.FiltersIds.Count == 0)
			{
				foreach (var player in playerRepository.GetAllPlayers().Where(x => alias == null || alias.Contains(x.Player)))
				{
					if (ConfigHeronames.I.IsHero(player.Player.Nickname, player.Player.Room))
						continue;
					if (observer != null)
						observer.OnFindingPlayerProcessed();
					if (!IsPlayerMatching(player.Player, report, emptyBaseStatsRange, gametOption, player.HandsCount) ||
						!report.BaseStatsRange.HandsRange.Contains(player.HandsCount, 0.00001))
						continue;
					if (observer != null)
						observer.OnPlayerFound();
					yield return player.Player;
				}
				LogSessions.RangeResearch.LeaveMethod("FindPlayers");
				yield break;
			}
			// A player's stats can be spread over several rows, so this dictionary accumulates
			// each player until every row counted in the player's total has been read.
			Dictionary<NicknameRoom, PreFindPsdCount> statsFoundDict = new Dictionary<NicknameRoom, PreFindPsdCount>();
			var filtersIds = report.Expression.FiltersIds.Select(x => x.GetFilterShortId()).ToList();
			using (var sqlConnection = ConnectionProvider.GetOpened())
			using (var psdCmd = CreatePsdCommand(alias, sqlConnection))
			using (var psdReader = new CancelableDataReaderProxy(psdCmd.ExecuteReader(), psdCmd))
			{
				while (psdReader.Dr.Read())
				{
					// Cancellation stops the reading but still falls through to the leave-method
					// log, and players found so far stay yielded.
					if (cancellationToken.IsCancellationRequested)
						break;
					NicknameRoom nickRoom = (psdReader.Dr[0].ToString()).ToNicknameRoom((Rooms)Convert.ToInt32(psdReader.Dr[1]));
					if (ConfigHeronames.I.IsHero(nickRoom.Nickname, nickRoom.Room) || (alias != null && !alias.Contains(nickRoom)))
						continue;
					PreFindPsdCount preFindPsdCount;
					if (!statsFoundDict.TryGetValue(nickRoom, out preFindPsdCount))
					{
						// Whether a player is wanted is decided once, on that player's first row,
						// from the criteria and the overall hands range.
						preFindPsdCount = new PreFindPsdCount
						                  {
							                  IsNeedFind =
								                  IsPlayerMatching(nickRoom, report, emptyBaseStatsRange, gametOption,
								                      playerRepository.GetPlayer(nickRoom).HandsCount)
						                  };
						statsFoundDict.Add(nickRoom, preFindPsdCount);
						preFindPsdCount.HandsCountAll = playerRepository.GetPlayer(nickRoom).HandsCount;
						if (!report.BaseStatsRange.HandsRange.Contains(preFindPsdCount.HandsCountAll, 0.00001))
							preFindPsdCount.IsNeedFind = false;
					}
					// Example: a player with 1000 hands stored as rows of 600 and 400 continues
					// after the first row, because 600 ≠ 1000; after the second row the counts are
					// equal, so the entry is removed and the merged map is evaluated.
					preFindPsdCount.HandsCountPreFind += psdReader.Dr[3].ToInt();
					if (!preFindPsdCount.IsNeedFind)
					{
						// Unwanted players are still tracked until all their rows are seen, so
						// that progress is reported once per player.
						if (preFindPsdCount.HandsCountAll == preFindPsdCount.HandsCountPreFind)
						{
							statsFoundDict.Remove(nickRoom);
							if (observer != null)
								observer.OnFindingPlayerProcessed();
						}
						continue;
					}
					Dictionary<ushort, StatData> psdMap;
					try
					{
						using (var str = new MemoryStream((byte[])psdReader.Dr[2]))
							psdMap = PsdStatMapHelper.ReadMap(str, report.GameTypeOptionId, filtersIds);
					}
					catch (Exception ex)
					{
						// A row whose map cannot be deserialized is logged as a warning and
						// skipped.
						LogSessions.RangeResearch.LogExceptionUnique("in deserializing psd_map", ex, null, Level.Warning);
						continue;
					}
					if (psdMap == null || psdMap.Count == 0)
						continue;
					if (preFindPsdCount.PsdStatMap == null)
						preFindPsdCount.PsdStatMap = new PsdStatMap { Data = psdMap };
					else
						preFindPsdCount.PsdStatMap.Add(psdMap);
					if (preFindPsdCount.HandsCountPreFind != preFindPsdCount.HandsCountAll)
						continue;
					statsFoundDict.Remove(nickRoom);
					if (observer != null)
						observer.OnFindingPlayerProcessed();
					var evaluationResult = ExpressionHelper.TryEvaluate(report.Expression, preFindPsdCount.PsdStatMap);
					if (!(bool)evaluationResult)
						continue;
					if (observer != null)
						observer.OnPlayerFound();
					yield return nickRoom;
				}
			}
			LogSessions.RangeResearch.LeaveMethod("FindPlayers");
		}

		/// <summary>
		/// Without an alias, or with an empty one, every row is read; otherwise rows are filtered
		/// by nickname only, and the room is checked later against the alias.
		/// </summary>
		private static NpgsqlCommand CreatePsdCommand(PlayerAlias alias, NpgsqlConnection sqlConnection)
		{
			if (alias == null || alias.Players.Count == 0)
				return new NpgsqlCommand("select nickname, room_id, pdi_map, hands_count from player_pdi", sqlConnection);
			var psdCmd = new NpgsqlCommand("select nickname, room_id, pdi_map, hands_count from player_pdi where nickname = any(@nicknames)", sqlConnection);
			psdCmd.Parameters.AddWithValue("nicknames", alias.Players.Select(x => x.Nickname).ToArray());
			return psdCmd;
		}

		/// <summary>
		/// Criteria are checked in order (room, base stats, color marker), and the first failure
		/// returns false; IsFish accepts any player whose marker is not a reg marker.
		/// </summary>
		private static bool IsPlayerMatching(NicknameRoom player, RangeReport report, bool emptyBaseStatsRange, GameTypeOption gameTypeOption, int handsCount)
		{
			if (report.Room.HasValue && report.Room.Value != player.Room)
				return false;
			if (!emptyBaseStatsRange)
			{
				BaseStats bs = baseStatsRepository.Get(player.Nickname, player.Room);
				if (bs == null || !report.BaseStatsRange.HitsExceptHandsRange(bs) || !report.BaseStatsRange.HandsRange.Contains(handsCount, 0.00001))
					return false;
			}
			if (report.ColorMarkerId != Guid.Empty || report.IsReg || report.IsFish)
			{
				ColorMarker marker = colorMarkersProvider.GetMarker(Model.PlayerAliasKey.FromSinglePlayer(player), gameTypeOption)?.ColorMarker;
				if (marker == null)
					return false;
				if (report.ColorMarkerId != Guid.Empty && report.ColorMarkerId != marker.Id)
					return false;
				if (report.IsReg && !marker.IsReg)
					return false;
				if (report.IsFish && marker.IsReg)
					return false;
			}
			return true;
		}

		public static GameTypeStatData CalculateStats(List<Filter> stats, bool calculateForAllPlayers, HashSet<NicknameRoom> players,
		                                                          IRangeReportBuildObserver observer, GameTypeOption gameTypeOption,
		                                                          CancellationToken calCancellationToken)
		{
			LogSessions.RangeResearch.EnterMethod("RangeReportBuildHelper.CalculateStats");
			observer.OnCalculatingStatsStarted();
			observer.HandsToProcess = DatabaseService.GetHandsCount();
			var filtersGraph = new FiltersGraphBuilder(stats).BuildGraph();
			var filterGroupProxies = Workflow.Get<PreparedFiltersRepository>().GetFilterGroupsToImport(gameTypeOption.GameType).ToList();
			// trackAllValues is true so that every thread's helper can be enumerated through
			// Values after the parallel loop.
			var calculateStatsHelper = new ThreadLocal<RangeReportCalculateStatsHelper>(
				() => new RangeReportCalculateStatsHelper(filtersGraph, filterGroupProxies, calculateForAllPlayers, players, gameTypeOption), true);
			try
			{
				// A failing hand is logged and skipped, and the finally block still counts it as
				// processed, so HandsProcessed advances for every hand.
				DatabaseService.GetAllHandHistoryRows().AsParallel().WithCancellation(calCancellationToken).ForAll(hand =>
				{
					try
					{
						ReportCaseOpps(calculateStatsHelper.Value.ProcessHandHistory(hand), observer);
					}
					catch (Exception ex)
					{
						LogSessions.RangeResearch.LogExceptionUnique("in CalculateStats.ProcessHandHistory", ex, null, Level.Warning);
					}
					finally
					{
						// The observer is shared across worker threads, so each update to it is
						// made under a lock on the observer.
						lock (observer)
							observer.HandsProcessed++;
					}
				});
			}
			catch (OperationCanceledException)
			{
				// After cancellation, the partial results gathered so far are still merged and
				// returned.
				LogSessions.RangeResearch.LogMessage("Range Report stats calculation has been cancelled");
			}
			PlayerStatisticsData psd = new PlayerStatisticsData();
			foreach (var psd_ in calculateStatsHelper.Values.Select(x => x.Psd))
			{
				psd.AddData(psd_, true);
			}
			observer.OnCalculatingStatsCompleted();
			LogSessions.RangeResearch.LeaveMethod("RangeReportBuildHelper.CalculateStats");
			return psd.GetGameTypeData(gameTypeOption.Id);
		}

		/// <summary>
		/// Counts the opportunities and how many of them were hits, then reports both together; for
		/// example, three items with one Case true produce OnStatCaseOppsFound(1, 3).
		/// </summary>
		private static void ReportCaseOpps(List<HitCaseOpp> hitCaseOpps, IRangeReportBuildObserver observer)
		{
			if (hitCaseOpps == null)
				return;
			int caseHits = 0, cases = 0;
			foreach (var item in hitCaseOpps)
			{
				cases++;
				if (item.Case)
					caseHits++;
			}
			lock (observer)
				observer.OnStatCaseOppsFound(caseHits, cases);
		}

		/// <summary>
		/// Per-player accumulator for FindPlayers: the merged stat map, the hands counted so far,
		/// the player's total hands, and whether the player is still a candidate.
		/// </summary>
		private class PreFindPsdCount
		{
			public PsdStatMap PsdStatMap;
			public int HandsCountPreFind;
			public int HandsCountAll;
			public bool IsNeedFind;
		}
	}
}
