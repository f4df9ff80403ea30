/*
 * Builds player statistics from stored hand histories and forwards light imports of files or raw
 * text to LightManualImportHelper. BuildStats parses hands in parallel, and each worker thread
 * keeps its own BuildStatsHelper and StringSplitter. Errors in a single hand go to the observer
 * and do not stop the loop. When the run ends, completed or cancelled, every per-thread helper is
 * flushed, the totals are written to DatabaseService, and the observer is told whether the run
 * stopped or completed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.Infrastracture;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import.Entities;
using ZenreVex.ParseAndProcess;
using File = System.IO.File;

namespace ZenreVex.Import
{
	public class ImportHelper
	{
		public static void BuildStats(IEnumerable<HandHistoryFromDb> hhs, CancellationToken cancellationToken, BuildStatsWorkerObserver observer)
		{
				LogSessions.Import.EnterMethod("ImportHelper.BuildStats");

				var stopWatch = Stopwatch.StartNew();
				// Blocks until the players repository has finished loading, then empties the
				// prepared filters before any stats change.
				Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
				Workflow.Get<PreparedFiltersRepository>().Clear();

			// trackAllValues is true so that Values in the finally block can reach the helper of
			// every thread that built a hand, for flushing and for the totals.
			var buildStatsHelper = new ThreadLocal<BuildStatsHelper>(() => new BuildStatsHelper(new PsdPartialCache()), true);
			var stringSplitter = new ThreadLocal<StringSplitter>(() => new StringSplitter(250));

			var savePlayersManager = new SavePlayersManager(buildStatsHelper);

			var cancelled = false;

			try
			{
				observer.OnStarted();

				// Stays false for the whole build and is set back to true only after the caches
				// are flushed and the totals are saved.
				DatabaseService.IsPlayersPdiConsistent = false;

				// An error while enumerating the source is reported as a hand error with a null
				// hand. Cancellation ends ForAll with OperationCanceledException, which marks the
				// run as cancelled.
				hhs.CatchExceptions(ex => { observer.OnErrorInHand(null); })
					.AsParallel()
					.WithCancellation(cancellationToken)
					.ForAll(x => {
						try
						{

							var room = x.Room;

							var hand = Hand.FromHandHistory(x.Hh, stringSplitter.Value.Split(x.Hh, '\n'), null, room);

							// Hands that fail to parse are skipped without being reported or
							// counted.
							if (hand == null)
								return;

							hand.IdInDatabase = x.HhDatabaseId;

							// In critical memory mode, each worker blocks until the player save
							// has finished before it builds more hands.
							if (savePlayersManager.CriticalMemoryMode)
							{
								savePlayersManager.WaitUntillSavePlayersFininshed();
							}

							ImportHandInParallel(hand, buildStatsHelper.Value, observer);
						}
						catch (Exception ex)
						{
							LogSessions.Import.LogExceptionUnique("in ImportHelper.BuildStats.BuildHand", ex);
							observer.OnErrorInHand(null);
						}
					});
			}
			catch (OperationCanceledException)
			{
				cancelled = true;
			}
			finally
			{
				// This cleanup runs on completion, on cancellation and on any other exception. The
				// save manager is disposed before the per-thread caches are flushed and the totals
				// are recorded.
				savePlayersManager.Dispose();

				observer.OnPreviewSavePlayersCache();

				buildStatsHelper.Values.ForEach(x => x.PsdCache.FlushAllItems());

				GCHelper.CollectAndLog();

				Workflow.Get<TournamentInfoRepository>().Save();

				BuildBuildStatsCommon(buildStatsHelper.Values);

				DatabaseService.IsPlayersPdiConsistent = true;

				observer.OnPlayersCacheSaved();

				if (cancelled)
					observer.OnStopped();
				else
					observer.OnCompleted();

				stopWatch.Stop();

				LogSessions.Main.LeaveMethod($"ImportHelper.BuildStats, {stopWatch.Elapsed}");
			}
		}

		private static void BuildBuildStatsCommon(IEnumerable<BuildStatsHelper> buildStatsHelpers)
		{
			var buildStatsHelperArray = buildStatsHelpers.ToArray();

			// If no thread ever created a helper, for example on empty input, nothing is written.
			if (buildStatsHelperArray.Any())
			{
				// Helpers reporting 120, 340 and 0 store 340. If every helper reports 0, the key
				// is left unchanged, but the built count is still added.
				var maxBuiltHandId = buildStatsHelperArray.Max(x => x.MaxImportedHandId);

				if (maxBuiltHandId > 0)
				{
					DatabaseService.SetValue(DatabaseService.HhIdOfLastBuiltHandKey, maxBuiltHandId);
				}

				DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, buildStatsHelperArray.Sum(x => x.HandsBuiltCount));
			}
		}

		private static void ImportHandInParallel(Hand hand, BuildStatsHelper helper, BuildStatsWorkerObserver manualImportObserver)
		{
			if (hand == null)
				throw new ArgumentNullException("hand");

			try
			{
				// The count goes up before handling, so hands with no game type option and hands
				// that fail still add to BuiltHandsCount.
				helper.HandsBuiltCount++;

				if (hand.GameTypeOption != null)
				{
					helper.HandleHand(hand, false);
				}
				else
				{
					manualImportObserver.OnErrorInHand(hand);
				}
			}
			catch (Common.HandProcessingException)
			{
				// Only these two exception types are turned into hand errors. Any other exception
				// passes, after OnItemHandled, to the catch in BuildStats.
				manualImportObserver.OnErrorInHand(hand);
			}
			catch (Common.HandHandlingException)
			{
				manualImportObserver.OnErrorInHand(hand);
			}
			finally
			{
				// Runs for every hand that reaches this method, including failed ones.
				manualImportObserver.OnItemHandled(hand);
			}
		}

		public static int ImportLightFromFiles(IEnumerable<string> files, CancellationToken cancellationToken, LightImportObserver observer, DateTime minDatePlayed)
		{
			// The using declaration disposes the helper once the import count has been computed.
			using var lightManualImportHelper = new LightManualImportHelper(observer, cancellationToken, minDatePlayed);

			return lightManualImportHelper.ImportFromFiles(files);
		}

		public static int ImportLightFromHh(IEnumerable<string> handHistories, CancellationToken cancellationToken, LightImportObserver observer, DateTime minDatePlayed)
		{
			using var lightManualImportHelper = new LightManualImportHelper(observer, cancellationToken, minDatePlayed);

			return lightManualImportHelper.ImportFromHandHistory(handHistories);
		}
	}
}
