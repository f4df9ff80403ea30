/*
 * Imports hand histories into the database and keeps doing so while running. Start either pulls
 * new hands once from a side tracker database or imports the files already in the configured
 * folders, then picks one monitoring mode. In folder mode a queued file watcher feeds changed
 * files to OnAutoImportFilesChanged, and a timer adds folders that appear later. In side tracker
 * mode a timer periodically saves changed player and tournament data. In both modes an archive
 * timer re-imports and archives files, and imports, archiving, folder checks and restarts all take
 * one shared lock.
 */
using ZenreVex.Config;
using ZenreVex.Import.AutoImport;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Telemetry;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Common.CompositeEvents;
using ZenreVex.Import.Providers.HandsFromFiles;

namespace ZenreVex.Import
{
	public class AutoImportWorker : Worker
	{
		/// <summary>
		/// Started only in folder mode; it adds configured folders that exist now but are not yet
		/// watched.
		/// </summary>
		readonly Timer _recheckFoldersTimer;
		/// <summary>
		/// Started in folder mode alongside the watcher, but its handler imports only when the full
		/// side tracker configuration is present.
		/// </summary>
		readonly Timer _checkHandsTimer;
		#region Fields

		/// <summary>
		/// Started only when Start took the side tracker path.
		/// </summary>
		readonly Timer _savePlayersTimer;
		readonly Timer _archiveHandsTimer;
		/// <summary>
		/// Created anew by each folder-mode Start and disposed by Stop; it stays null until the
		/// first folder-mode Start.
		/// </summary>
		FilesWatcherQueued _filesWatcher;

		readonly AutoImportHelper _autoImportHelper;
		/// <summary>
		/// Monitor locks are re-entrant, which RestartIfStarted relies on when it calls Stop and
		/// Start while holding this lock.
		/// </summary>
		readonly object _locker = new object();
		bool _isImportingFreahFiles;

		/// <summary>
		/// How often configured folders that did not exist at start are looked for.
		/// </summary>
		const int RecheckFoldersIntervalMs = 10000;

		/// <summary>
		/// How often players changed by the side tracker import are saved.
		/// </summary>
		const int SavePlayersIntervalMs = 60000;

		/// <summary>
		/// The timers run their handlers on pool threads; a change of the auto import settings
		/// restarts a started worker.
		/// </summary>
		public AutoImportWorker()
		{
			_autoImportHelper = new AutoImportHelper();

			_recheckFoldersTimer = new Timer(RecheckFoldersIntervalMs) { AutoReset = true };
			_recheckFoldersTimer.Elapsed += (s, e) => OnRecheckFoldersTimerEllapsed();

			// This interval and the archive interval are read from config only here; Start and
			// restarts do not change them.
			_checkHandsTimer = new Timer(ConfigAutoImport.I.MonitorNewHandsIntervalMs) { AutoReset = true };
			_checkHandsTimer.Elapsed += (s, e) => OnCheckHandsTimerEllapsed();

			_savePlayersTimer = new Timer(SavePlayersIntervalMs) { AutoReset = true };
			_savePlayersTimer.Elapsed += (s, e) => OnSavePlayersTimerEllapsed();

			_archiveHandsTimer = new Timer(ConfigAutoImport.I.ArchiveHandsIntervalMs) { AutoReset = true };
			_archiveHandsTimer.Elapsed += (s, e) => OnArchiveTimerEllapsed();

			// Every change of the auto import settings goes through OnConfigAutoImportChanged.
			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>().Subscribe(x => OnConfigAutoImportChanged());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Start()
		{
			// The whole initial import runs under the lock, so watcher and timer callbacks wait
			// until it is done.
			lock (_locker)
			{
				LogSessions.AutoImport.EnterMethod("AutoImportWorker.Start");
				// Cleared first, so if anything below throws the worker is still reported as not
				// started.
				IsStarted = false;

				if (global::Common.ThreadHelper.IsSTAThread())
					throw new InvalidOperationException("Can't start autoimport in STA thread");

				LogSessions.AutoImport.LogMessage("Auto Import started");
				LogSessions.AutoImport.LogString("ConfigAutoImport", global::Common.JsonHelper.Serialize(ConfigAutoImport.I));

				// Both repositories are waited on before any hands are imported.
				Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
				Workflow.Get<PlayersRepository>().WaitUntilLoaded();

				// Despite its name, this flag marks the too-many-files mode: only recent files are
				// imported, per-file log lines are suppressed, and imported files may be archived.
				var freshFilesImported = false;

				if (!ConfigAutoImport.I.EnableImportFromSideTracker)
				{
					try
					{
						// Counts files with a hand history extension and no temp data in existing
						// folders and all their subfolders; missing folders are skipped.
						var filesInAutoImportFolder = ConfigAutoImport.I.AutoImportFolders
							.Where(Directory.Exists)
							.Sum(x => Directory.GetFiles(x, "*", SearchOption.AllDirectories)
								.Count(y => HandHistoryFilesHelper.HasHandHistoryFileExtension(y) && !AutoImportHelper.IsFileContainsTempData(y))
							);

						// For example 51 matching files switch to the reduced mode, while 50 do
						// not.
						if (filesInAutoImportFolder > 50)
						{
							LogSessions.AutoImport.LogWarning("Too many files in auto import folders. Files count = " + filesInAutoImportFolder);
							DispatcherHelper.InvokeIfNotSTA(() =>
							{
								System.Windows.MessageBox.Show(ConfigLanguage.I.Language == Languages.English
									? $"Too many files ({filesInAutoImportFolder} files) in auto import folders. \nPlease clear the following folders: \n{ConfigAutoImport.I.AutoImportFolders.Where(o => !DirectoryHelper.NotExistOrEmpty(o)).AggregateToStr("\n")}"
									: $"Слишком много файлов ({filesInAutoImportFolder} файлов) в папках авто импорта. \nПожалуйста, очистите следующие папки: \n{ConfigAutoImport.I.AutoImportFolders.Where(o => !DirectoryHelper.NotExistOrEmpty(o)).AggregateToStr("\n")}");
							});
							freshFilesImported = true;
						}
					}
					catch (UnauthorizedAccessException)
					{
						//ignore
					}

				}

				int freshHandsCount = 0;

				// Side tracker import needs the flag, a database name and a service; if any is
				// missing the folder path runs even with the flag on, and then without the file
				// count check above.
				if (ConfigAutoImport.I.EnableImportFromSideTracker &&
					ConfigAutoImport.I.SideDatabaseName != null &&
					ConfigAutoImport.I.SideTrackerService?.Value != null)
				{
					freshHandsCount = _autoImportHelper.ImportNewHandsFromSideTracker();
				}
				else
				{
					// In reduced mode only files newer than FreshHandsPeriodMin are taken (30
					// gives the last 30 minutes); otherwise every hand history file without temp
					// data in every folder.
					var files = freshFilesImported ? _autoImportHelper.GetFreshFilesToAutoImport(TimeSpan.FromMinutes(ConfigAutoImport.I.FreshHandsPeriodMin)) : ConfigAutoImport.I.AutoImportFolders.SelectMany(HandsFromFilesProvider.GetHhFilesExcludingTempData);
					foreach (var file in files.OrderBy(x => x, new AutoImportFilesSorter()))
					{
						try
						{
							// While a stream opened with FileShare.Read is held, other processes
							// cannot open the file for writing, and ArchiveFile receives this same
							// stream.
							using (FileStream fileStream = OpenFileStreamWithShareInfo(file, out var shareInfo))
							{
								if (TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(file)))
								{
									TournamentSummaryParseData trnData = _autoImportHelper.ImportTournamentSummary(file);
									if (trnData != null)
									{
										if (!freshFilesImported)
											LogSessions.AutoImport.LogMessage($"Tournament #{trnData.TournamentId} auto imported from file {file}");
									}
								}
								else
								{
									int handsImported = _autoImportHelper.ImportNewHands(_autoImportHelper.GetHandsToImportFromFile(file));
									if (!freshFilesImported)
										LogSessions.AutoImport.LogMessage(
										$"{handsImported} hands auto imported from {file}");

									freshHandsCount += handsImported;
								}

								// Archiving happens only in reduced mode and only for files opened
								// without write sharing; the third argument is always false on
								// this line.
								if (ConfigAutoImport.I.EnableArchive && freshFilesImported && shareInfo != FileShare.ReadWrite)
									_autoImportHelper.ArchiveFile(file, fileStream, !freshFilesImported);
							}
						}
						catch (Exception ex)
						{
							// A failing file is logged and skipped, so the rest are still
							// imported.
							LogSessions.AutoImport.LogException($"Failed to process file \"{file}\" while starting auto import", ex);
						}
					}
				}

				if (freshFilesImported)
					_autoImportHelper.Arhive();
				LogSessions.AutoImport.LogMessage($"AutoImported {freshHandsCount} fresh hands");
				Workflow.EventAggregator.GetEvent<InitialAutoImportIterationCompleted>().Publish(freshHandsCount);

				// This is the exact negation of the earlier test, so each Start uses one mode: the
				// watcher with the folder and hand check timers, or the save players timer.
				if (!ConfigAutoImport.I.EnableImportFromSideTracker ||
					ConfigAutoImport.I.SideDatabaseName == null ||
					ConfigAutoImport.I.SideTrackerService?.Value == null)
				{
					// Only folders that exist now are watched, and only .txt and .xml changes are
					// reported, at the configured monitor interval.
					_filesWatcher = new FilesWatcherQueued(ConfigAutoImport.I.AutoImportFolders
							.Where(Directory.Exists), ConfigAutoImport.I.MonitorNewHandsIntervalMs, LogSessions.AutoImport, ".txt", ".xml");
					_filesWatcher.FilesChanged += OnAutoImportFilesChanged;
					_filesWatcher.Enabled = true;
					_recheckFoldersTimer.Start();
					_checkHandsTimer.Start();
				}
				else
				{
					_savePlayersTimer.Start();
				}

				_archiveHandsTimer.Start();

				base.Start();
				// Set only after every step above succeeded.
				IsStarted = true;
				LogSessions.AutoImport.LeaveMethod("AutoImportWorker.Start");
			}
		}

		/// <summary>
		/// Static, so it reflects the last Start or Stop of any instance.
		/// </summary>
		public static bool IsStarted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Stop()
		{
			LogSessions.AutoImport.EnterMethod("Stop");
			// Taking the lock lets a running import or archive pass finish before the timers stop
			// and caches are flushed.
			lock (_locker)
			{
				if (_recheckFoldersTimer != null)
					_recheckFoldersTimer.Stop();

				if (_archiveHandsTimer != null)
					_archiveHandsTimer.Stop();

				_savePlayersTimer?.Stop();

				_checkHandsTimer?.Stop();

				Workflow.Get<PsdCache>().FlushChangedByAutoImport();
				base.Stop();
				IsStopping = false;

				LogSessions.AutoImport.LogMessage("Auto import stopped");

				// Disposed but not cleared; the next folder-mode Start replaces it.
				_filesWatcher?.Dispose();
			}

			IsStarted = false;
			LogSessions.AutoImport.LeaveMethod("Stop");
		}
		#endregion

		#region Methods

#pragma warning disable S2223
		[MethodImpl(MethodImplOptions.NoInlining)]
		void RestartIfStarted()
		{
			// The lock is held across Stop and Start, so no callback runs between them; both
			// re-enter it.
			lock (_locker)
			{
				LogSessions.AutoImport.EnterMethod("Restart");
				Stop();
				Start();
				LogSessions.AutoImport.LeaveMethod("Restart");
			}
		}
		#endregion

		#region EventHandlers
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnAutoImportFilesChanged(List<string> files)
		{
			if (ApplicationHelper.IsShuttingDown)
				return;

			LogSessions.AutoImport.EnterMethod("OnAutoImportFilesChanged");
			lock (_locker)
			{
				// Checked again after getting the lock, since shutdown may begin while this call
				// waits behind another import.
				if (ApplicationHelper.IsShuttingDown)
					return;

				_isImportingFreahFiles = true;
				try
				{
					// False means hand files are imported but not archived here; tournament
					// summaries are still archived by HandleFileChange.
					foreach (var file in ExcludeTempFiles(files).OrderBy(x => x, new AutoImportFilesSorter()))
					{
						HandleFileChange(file, false);
					}
				}
				finally
				{
					_isImportingFreahFiles = false;
				}
			}
			LogSessions.AutoImport.LeaveMethod("OnAutoImportFilesChanged");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleFileChange(string file, bool IsInitialSummaryImport)
		{
			try
			{
				using (FileStream fileStream = OpenFileStreamWithShareInfo(file, out var shareInfo))
				{
					if (TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(file)))
					{
						_autoImportHelper.ImportTournamentSummary(file);

						LogSessions.AutoImport.LogMessage("Autoimported tournament summary from " + file);

						// Tournament summaries are archived right after import unless the file is
						// still open for writing, whichever caller this is.
						if (!ApplicationHelper.IsShuttingDown && shareInfo != FileShare.ReadWrite)
						{
							_autoImportHelper.ArchiveFile(file, fileStream, true);
						}
					}
					else
					{
						LogSessions.AutoImport.EnterMethod($"_autoImportHelper.ImportNewHands from {file}");
						int handsImported = _autoImportHelper.ImportNewHands(_autoImportHelper.GetHandsToImportFromFile(file));
						LogSessions.AutoImport.LeaveMethod($"_autoImportHelper.ImportNewHands {handsImported} hands imported from {file}");

						// Hand files are archived only on the archive timer's call, and not once a
						// stop is requested.
						if (IsInitialSummaryImport && !StopRequested && !ApplicationHelper.IsShuttingDown && shareInfo != FileShare.ReadWrite)
							_autoImportHelper.ArchiveFile(file, fileStream, true);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged, not rethrown, so one bad file does not end the caller's loop.
				LogSessions.AutoImport.LogException($"Failed to auto import from file {file}", ex);
			}
		}

		/// <summary>
		/// Tries a read-only open that lets others only read; on IOException it reopens allowing
		/// read and write and reports FileShare.ReadWrite, which callers treat as a file still
		/// being written and do not archive. A missing file fails both attempts, and the second
		/// exception propagates.
		/// </summary>
		FileStream OpenFileStreamWithShareInfo(string file, out FileShare shareInfo)
		{
			try
			{
				shareInfo = FileShare.Read;
				return File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
				shareInfo = FileShare.ReadWrite;
				return File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<string> ExcludeTempFiles(List<string> files)
		{
			// Returns a new list and leaves the input unchanged.
			return files.Where(x => !AutoImportHelper.IsFileContainsTempData(x)).ToList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnCheckHandsTimerEllapsed()
		{
			if (ApplicationHelper.IsShuttingDown)
				return;

			LogSessions.AutoImport.EnterMethod("OnCheckHandsTimerEllapsed");

			lock (_locker)
			{
				if (ApplicationHelper.IsShuttingDown)
					return;

				// In folder mode this test fails, so the handler does nothing there.
				if (!StopRequested && ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideDatabaseName != null)
				{
					if (ConfigAutoImport.I.SideTrackerService?.Value != null)
						_autoImportHelper.ImportNewHandsFromSideTracker();
				}
			}

			LogSessions.AutoImport.LeaveMethod("OnCheckHandsTimerEllapsed");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnRecheckFoldersTimerEllapsed()
		{
			lock (_locker)
			{
				if (ApplicationHelper.IsShuttingDown)
					return;

				// A folder created after Start gets monitored on the next tick, within about
				// RecheckFoldersIntervalMs.
				foreach (var newDirectory in ConfigAutoImport.I.AutoImportFolders.Where(isDirectoryNotMonitorrd))
				{
					LogSessions.AutoImport.LogMessage($"ADD NEW DIRECTORY TO MONITOR: {newDirectory}");
					_filesWatcher.AddDirectoryToMonitor(newDirectory);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnArchiveTimerEllapsed()
		{
			if (ApplicationHelper.IsShuttingDown)
				return;

			// Both checks run before the lock, so a pass already past them still runs after a stop
			// begins.
			if (StopRequested)
				return;

			lock (_locker)
			{
				// The archive interval doubles as the age passed to GetOldFilesToArchive, and the
				// result is copied to a list before any file is re-imported and archived.
				foreach (
					string file in
						_autoImportHelper.GetOldFilesToArchive(
							TimeSpan.FromMilliseconds(ConfigAutoImport.I.ArchiveHandsIntervalMs))
							.ToList())
				{
					HandleFileChange(file, true);
				}

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnSavePlayersTimerEllapsed()
		{
			// Runs without the lock, so it can overlap an import; it saves nothing once a stop is
			// requested.
			LogSessions.AutoImport.EnterMethod("OnSavePlayersTimerEllapsed");

			if (!StopRequested)
			{
				Workflow.Get<PsdCache>().FlushChangedByAutoImport();
				Workflow.Get<TournamentInfoRepository>().Save();
			}

			LogSessions.AutoImport.LeaveMethod("OnSavePlayersTimerEllapsed");
		}


		#endregion

		/// <summary>
		/// Uses _filesWatcher, which is always set while the recheck timer runs, because both are
		/// started only in folder mode.
		/// </summary>
		bool isDirectoryNotMonitorrd(string x) => Directory.Exists(x) && !_filesWatcher.IsDirectoryMonitored(x);

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnConfigAutoImportChanged()
		{
			LogSessions.AutoImport.EnterMethod("AutoImportHelper.OnConfigAutoImportChanged");
			// Start throws on an STA thread, so a change raised on the main thread restarts on a
			// pool task; on other threads it restarts in place.
			if (IsStarted)
			{
				if (DispatcherHelper.IsMainThread())
				{
					Task.Factory.StartNew(RestartIfStarted);
				}
				else
				{
					RestartIfStarted();
				}
			}

			// The telemetry property is set whenever side tracker import is on with a service,
			// whether or not the worker restarted.
			if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService.Value != null)
			{
				Telemetric.SetContextProperty(TeleProperties.SideTrackerDatabase,
					ConfigAutoImport.I.SideTrackerService.Value.GetSideTracker());
			}

			LogSessions.AutoImport.LeaveMethod("AutoImportHelper.OnConfigAutoImportChanged");
		}
	}
}
