/*
 * Builds tournament summaries one at a time through TournamentSummaryBuildHelper. The helper is
 * backed by a PsdForTournamentSummaryProvider, which collects the player statistics it touches so
 * they can be saved once at the end. ImportSummaries works through a stream of database rows until
 * the stream ends or cancellation is requested. It then records the last id and the number built,
 * saves the statistics, notifies the observer and saves TournamentInfoRepository.
 * ImportSingleSummary builds one parsed summary without tracking ids.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import.Helpers;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	public class TournamentSummariesImportHelper
	{
		public static UnbuiltTournamentSummariesProvider _unbuiltSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();
		public static void ImportSummaries(IEnumerable<TournamentSummaryDbData> summaries, CancellationToken cancellationToken, ITournamentSummariesImportObserver observer)
		{
			LogSessions.Import.EnterMethod("ImportSummaries");
			try
			{
				var psdCache = new PsdForTournamentSummaryProvider();
				var builder = new TournamentSummaryBuildHelper(psdCache);
				var importedMaxId = 0;
				var builtSummariesCount = 0;
				var sw = Stopwatch.StartNew();
				foreach (var summary in summaries)
				{
					// Cancellation is checked before each summary. Summaries already built are
					// still recorded and saved below, so a canceled run keeps its partial
					// progress.
					if (cancellationToken.IsCancellationRequested)
					{
						LogSessions.Import.LogMessage("Tournament summaries import has been canceled.");
						break;
					}

					// The batch path passes false for the flag that ImportSingleSummary exposes as
					// markPsdAsChangedByAutoImport.
					builder.BuildTournamentSummaryOrCatch(summary.Data, false);
					observer?.OnSummaryImported();

					// The id of the last processed summary is stored as the maximum. It is only
					// the highest id if the input arrives in ascending id order.
					importedMaxId = summary.IdInDatabase;
					builtSummariesCount++;
				}

				// Zero means no summary was processed, for example after a cancel before the first
				// one, and then nothing is marked.
				if (importedMaxId != 0)
				{
					_unbuiltSummariesProvider.MarkMaxSummaryIdBuilt(importedMaxId);
					_unbuiltSummariesProvider.IncrementSummariesBuiltCount(builtSummariesCount);
				}

				// Statistics are saved once, after the loop, and also after a cancellation.
				psdCache.SaveChanges();
				observer?.OnSummariesImportCompleted();
				Workflow.Get<TournamentInfoRepository>().Save();

				sw.Stop();
				LogSessions.Import.LogMessage($"{builtSummariesCount} tournament summaries built for {sw.Elapsed}");
			}
			finally
			{
				LogSessions.Import.LeaveMethod("ImportSummaries");
			}
		}

		public static void ImportSingleSummary(TournamentSummaryParseData summary, bool markPsdAsChangedByAutoImport = false)
		{
			// Each call uses a fresh provider. It counts one build and then reports the tournament
			// id to ProcessedSummariesProvider.
			new TournamentSummaryBuildHelper(new PsdForTournamentSummaryProvider()).BuildTournamentSummaryOrCatch(summary, markPsdAsChangedByAutoImport);
			_unbuiltSummariesProvider.IncrementSummariesBuiltCount(1);
			Workflow.Get<ProcessedSummariesProvider>().HandleSummaryAutoimported(summary.TournamentId);
		}
	}
}
