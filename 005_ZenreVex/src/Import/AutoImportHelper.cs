/*
 * Auto-imports hand histories from the configured folders, from a side-tracker source or from one
 * directory. Files are filtered by age, temp-data path and earlier import, then light-parsed
 * lazily. ImportNewHands writes each unseen hand, updates per-player base stats, builds stats and
 * publishes HandAutoImported. After the loop it saves progress, widens the stored date range and
 * flushes stats. AutoImportedHands and IsAtLeastOneHandAutoImported are static, so every instance
 * shares them, and a ConfigAutoImport change resets the flag.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Common;
using Common.CompositeEvents;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	public class AutoImportHelper
	{
		/// <summary>
		/// Game numbers already taken into the import loop in this process, keyed without the room.
		/// </summary>
		public static HashSet<long> AutoImportedHands;
		/// <summary>
		/// Set as soon as a hand enters the loop, even if its write later fails.
		/// </summary>
		public static bool IsAtLeastOneHandAutoImported = false;

		private readonly IRegHelper reg;
		private readonly PlayersBaseStatsRepository stat;
		private readonly PsdCache psd;

		/// <summary>
		/// Works with the registered reg helper, the players' base counts and the shared
		/// statistics cache.
		/// </summary>
		public AutoImportHelper()
		{
			// Falls back to RegHelper_EveryoneFish when no IRegHelper is registered.
			reg = Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish();
			stat = PlayersBaseStatsRepository.Instance;
			psd = Workflow.Get<PsdCache>();
		}

		static AutoImportHelper()
		{
			AutoImportedHands = new HashSet<long>();
			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>().Subscribe(a => IsAtLeastOneHandAutoImported = false);
		}

		/// <summary>
		/// Only files whose last write is younger than freshFilesMaxAge are parsed.
		/// </summary>
		public int ImportFreshHandsFromFolders(TimeSpan freshFilesMaxAge)
		{
			var freshFiles = GetFreshFilesToAutoImport(freshFilesMaxAge);
			var freshHands = GetHandsToImport(freshFiles);

			return ImportNewHands(freshHands);
		}

		public int ImportNewHandsFromSideTracker()
		{
			var handLightSource = ConfigAutoImport.I.SideTrackerService.Value;
			// ParseLightOrCatch yields null for hands it cannot parse, and NotNull drops them.
			var handhistories   = handLightSource.GetNewHands();

			var handLightResults = handhistories
				.Select(x => ParseLightHelper.ParseLightOrCatch(x, null, null))
				.NotNull();

			return ImportNewHands(handLightResults);
		}


		public int ImportNewHands(string directory)
		{
			// A missing directory returns 0 without touching the database.
			if (!Directory.Exists(directory))
				return 0;

			return ImportNewHands(GetHandsToImportFromDirectory(directory));
		}

		/// <summary>
		/// Returns how many hands produced a Hand object. Because handsLight is lazy, file reading
		/// and marking files as imported happen inside this loop.
		/// </summary>
		public int ImportNewHands(IEnumerable<HandLightParseResult> handsLight)
		{
			var buildStatHelper = new BuildStatsHelper(Workflow.Get<PsdCache>());

			int result = 0;
			// Running id for built hands: with 100 hands stored, the first new one gets
			// IdInDatabase 101.
			int handsCount = DatabaseService.GetHandsCount();
			// Sentinels that let the post-loop checks tell whether any dated hand was seen.
			DateTime dateFromHands = DateTime.MaxValue;
			DateTime dateToHands = DateTime.MinValue;

			using (var db = new SaveHandLightServiceCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey))) {
				// Skips nulls, game numbers already in the static set, and hands the database
				// holds for that room.
				foreach (HandLightParseResult handLight in handsLight.NotNull().Where(x => !AutoImportedHands.Contains(x.GameNumber) && !DatabaseService.DatabaseContainsHand(x.GameNumber, x.Room))) {
					try {
						// Breaking still lets the post-loop save and flush steps run.
						if (ApplicationHelper.IsShuttingDown)
							break;

						IsAtLeastOneHandAutoImported = true;
						// Added before the write, so a hand whose write throws is not retried in
						// this process.
						AutoImportedHands.Add(handLight.GameNumber);

						// save one hand to the database
						db.Write(handLight);

						Hand hand;

						// A null DatePlayed fails both lifted comparisons, so it leaves the range
						// unchanged.
						if (handLight.DatePlayed < dateFromHands)
							dateFromHands = handLight.DatePlayed ?? DateTime.Now;
						if (handLight.DatePlayed > dateToHands)
							dateToHands = handLight.DatePlayed ?? DateTime.Now;

						handsCount++;

						// For every player, base stats are updated, and the nickname-room key is
						// removed from the cache only when reg is a real RegHelper.
						handLight.PlayersParseData.ForEach(x => {
							// update base stat
							stat.UpdateBaseStats(x, handLight.Room);

							// invalidate cache
							if (reg.Cast<RegHelper>() is RegHelper realRegHelper)
								realRegHelper.RemoveFromCache(x.Nickname.ToNicknameRoom(handLight.Room));
						});

						LogSessions.AutoImport.LogString(Gurock.SmartInspect.Level.Verbose, "Auto imported hh", handLight.HH.ToString());
						LogSessions.AutoImport.IncCounter("Autoimoprted hhs");


						// A null Hand means the hand was saved and its stats updated, but it is
						// not counted or published.
						hand = Hand.FromHandHistory(handLight.HH, reg: null, room: handLight.Room, isHero: false);
						if (hand != null) {
							hand.IdInDatabase = handsCount;

							LogSessions.AutoImport.LogMessage("Entry1 #" + hand.GameNumber);
							buildStatHelper.HandleHand(hand, true, true);
							UnbuiltHandsProvider.IncreamentBuiltHandsCount(1);

							LogSessions.AutoImport.IncCounter("Autoimported hands");
							Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);

							result++;
						}
					}
					catch (HandProcessingException) { }
					catch (HandParsingException) { }
					catch (DataFatalException) {
						throw;
					}
					catch (Exception ex) {
						LogSessions.AutoImport.LogExceptionUnique("in AutoImportHelper.ImportNewHands()", ex);
					}
				}
			}

			buildStatHelper.SaveProgress();

			// The stored range only widens: a batch dated inside the existing range changes
			// nothing.
			if (dateToHands != DateTime.MinValue && DatabaseService.MaxDatePlayed < dateToHands)
				DatabaseService.MaxDatePlayed = dateToHands;
			if (dateFromHands != DateTime.MaxValue && DatabaseService.MinDatePlayed > dateFromHands)
				DatabaseService.MinDatePlayed = dateFromHands;

			stat.FlushChanges();
			Workflow.Get<TournamentInfoRepository>().Save();

			return result;
		}

		/// <remarks>It doesn't FlushChanges() anything</remarks>
		public TournamentSummaryParseData ImportTournamentSummary(string filePath)
		{
			string tournamentText = default;
			TournamentSummaryParseData tournamentSummaryParseData = default;

			// Read errors propagate to the caller.
			tournamentText = File.ReadAllText(filePath);

			tournamentSummaryParseData = TournamentSummaryParseHelper.ParseOrCatch(tournamentText);
			if (tournamentSummaryParseData == null) {
				// Null means the text could not be parsed. A duplicate also returns its data
				// without saving, so the caller cannot tell it from a fresh import.
				return tournamentSummaryParseData;
			}

			if (new TournamentSummaryDuplicatesService().IsImported(tournamentSummaryParseData.TournamentId, tournamentSummaryParseData.Room))
				return tournamentSummaryParseData;

			using (var db = new SaveTournamentSummaryCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey))) {
				db.Write(new TournamentSummarySaveData(tournamentSummaryParseData, tournamentText));
			}

			Workflow.Get<UnbuiltTournamentSummariesProvider>().IncrementSummariesCount(1);

			TournamentSummariesImportHelper.ImportSingleSummary(tournamentSummaryParseData, true);
			Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Publish(tournamentSummaryParseData);

			return tournamentSummaryParseData;
		}

		public void Arhive()
		{
			// Archiving is off while side-tracker import is active.
			if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService != null)
				return;

			// Archives every file under each distinct existing folder, recursively, without the
			// temp-data filter.
			if (ConfigAutoImport.I.EnableArchive)
				ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).Distinct().SelectMany(d => Directory.GetFiles(d, "*", SearchOption.AllDirectories)).ForEach(x => new ArchiveService().ArchiveFile(x, ConfigAutoImport.I.ArchiveDirectory, null, toLog: false));
		}

		public void ArchiveFile(string file, FileStream fs, bool toLog = true)
		{
			if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService != null)
				return;

			if (!ConfigAutoImport.I.EnableArchive)
				return;

			new ArchiveService().ArchiveFile(file, ConfigAutoImport.I.ArchiveDirectory, fs, toLog);
		}

		public IEnumerable<string> GetFilesToAutoImport()
		{
			// Missing folders are skipped. There is no Distinct here, so a folder listed twice is
			// scanned twice.
			return ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).SelectMany(HandsFromFilesProvider.GetHhFilesExcludingTempData);
		}

		public IEnumerable<string> GetOldFilesToArchive(TimeSpan? minAge)
		{
			var now = DateTime.Now;

			foreach (var file in GetFilesToAutoImport()) {
				var fileInfo = new FileInfo(file);

				TimeSpan fileAge = now - fileInfo.LastWriteTime;
				// A null minAge returns every file, and a one-hour minAge returns a file written
				// 90 minutes ago.
				if (minAge == null || fileAge >= minAge)
					yield return file;
			}
		}

		public IEnumerable<string> GetFreshFilesToAutoImport(TimeSpan? maxPeriod)
		{
			var now = DateTime.Now;

			foreach (var file in GetFilesToAutoImport()) {
				var fileInfo = new FileInfo(file);

				TimeSpan fileAge = now - fileInfo.LastWriteTime;
				// A null maxPeriod makes this lifted comparison false, so no file is returned.
				if (fileAge < maxPeriod)
					yield return file;
			}
		}

		private IEnumerable<HandLightParseResult> GetHandsToImportFromDirectory(string directory)
		{
			return GetHandsToImport(HandsFromFilesProvider.GetHhFilesExcludingTempData(directory));
		}

		public IEnumerable<HandLightParseResult> GetHandsToImport(IEnumerable<string> files)
		{
			return files.SelectMany(GetHandsToImportFromFile);
		}

		/// <summary>
		/// The file is marked imported only after the caller enumerates all of its hands and at
		/// least one was yielded, so stopping early or an empty file leaves it unmarked.
		/// </summary>
		public IEnumerable<HandLightParseResult> GetHandsToImportFromFile(string file)
		{
			if (IsFileContainsTempData(file))
				yield break;

			if (ImportedFilesService.IsFileImportedOrCatch(file, writeToLogIfImported: true))
				yield break;
			
			bool success = false;
			foreach (var handLight in HandsFromFilesProvider.GetHandsLightFromFile(file)) {
				yield return handLight;
				success = true;
			}

			if (success) {
				// mark file as imported to not-import it several times in case of errors when import it  
				ImportedFilesService.MarkFileAsImported(file);
			}
		}

		public static bool IsFileContainsTempData(string file)
		{
			// Case-sensitive substring match on a backslash-separated path.
			return file.Contains("\\History\\TempData\\");
		}
	}
}
