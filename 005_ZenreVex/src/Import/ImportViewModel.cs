/*
 * Drives manual imports of hand histories into the database and the statistics build that follows,
 * backing a WPF view with bindable state and commands. An import command checks the import
 * profiles and two database consistency prompts, then gets a source from the user: a directory,
 * chosen files or another tracker's database. A light import loads the hands and, unless it was
 * cancelled, chains into BuildStatsAsync, which builds stats for unbuilt hands and then unbuilt
 * tournament summaries. Both phases share one static CancellationTokenSource, so Stop cancels
 * whichever phase is running. Each run ends in CorrectEnablingAfterProcess, which rereads the
 * database state that the CanExecute methods depend on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Telemetry;

namespace ZenreVex.Import
{
	public class ImportViewModel : ObservableObject
	{
		#region Public fields

		/// <summary>
		/// Raised when a light import starts on an empty database; NotFirstLightImportStarted is
		/// raised instead when the database already holds data.
		/// </summary>
		public event Action FirstLightImportStarted;

		public event Action NotFirstLightImportStarted;

		/// <summary>
		/// Raised when the stats build follows a light import that was not cancelled;
		/// BuildStatsWithoutLightImportStarted is raised when the Build Stats command starts a
		/// build directly.
		/// </summary>
		public event Action BuildStatsAfterLightImportStarted;

		public event Action BuildStatsWithoutLightImportStarted;


		/// <summary>
		/// A new source is created each time an import or build starts, and the Stop command
		/// cancels the latest one, so the light import and the build it chains into share a single
		/// token.
		/// </summary>
		public static CancellationTokenSource _cancellationTokenSource;

		/// <summary>
		/// Set while the constructor selects the saved period, so that selecting it does not write
		/// the same value back to the config.
		/// </summary>
		private bool _suppressImportPeriodSave;

		/// <summary>
		/// True only while ImportFromDirectoryExecute lists and checks the chosen directory, before
		/// IsImporting is set; every CanExecute method checks it so no other command can start
		/// during that scan.
		/// </summary>
		private bool _importImportInProgress;

		private ProgressViewModel _buildStatsProgress;

		public ProgressViewModel BuildStatsProgress
		{
			get { return _buildStatsProgress; }
			set
			{
				_buildStatsProgress = value;

				RaisePropertyChanged(nameof(BuildStatsProgress));
			}
		}

		private ProgressViewModel _lightImportProgress;

		public ProgressViewModel LightImportProgress
		{
			get { return _lightImportProgress; }
			set
			{
				_lightImportProgress = value;

				RaisePropertyChanged(nameof(LightImportProgress));
			}
		}
		#endregion

		/// <summary>
		/// Longest period, in months, offered for the import.
		/// </summary>
		private const int MaxImportPeriodMonths = 12;

		/// <summary>
		/// The list index of a period is its number of months, index 0 meaning the whole
		/// history. The saved period is selected without being saved again.
		/// </summary>
		public ImportViewModel()
		{
			// Commands must exist before CorrectEnablingAfterProcess raises the property changes
			// that bindings react to.
			SubscribeCommands();

			// Index 0 is the whole history and indexes 1 to 12 hold the month periods, so the 13
			// entries line up with the month counts saved in the config.
			var periods = new List<string> { global::ZenreVex.Properties.Common.AllTime };
			for (int months = 1; months <= MaxImportPeriodMonths; months++)
				periods.Add(GetImportPeriodName(months));
			AvailableImportPeriods = periods;

			_suppressImportPeriodSave = true;
			int saved = ConfigImport.I.LastMonthsToImport;
			// A saved value outside 0..12 falls back to index 0. For example, a saved 3 selects
			// the three-month entry, while a saved 20 selects the whole history.
			ImportPeriod = AvailableImportPeriods[saved >= 0 && saved < AvailableImportPeriods.Count ? saved : 0];
			_suppressImportPeriodSave = false;

			AllowStopCommand = true;
			CorrectEnablingAfterProcess();
		}

		private string GetImportPeriodName(int months)
		{
			// Builds the period label from the localized root words, the month count and
			// language-specific suffixes, so the grammar of the label can vary with the number.
			return string.Format("{0}{1} {2} {3}{4}",
				global::ZenreVex.Properties.Common.LastRoot,
				LanguageHelper.GetNumericSuffix(months, NumericStringKeys.Last, ConfigLanguage.I.Language),
				months,
				global::ZenreVex.Properties.Common.MonthRoot.ToLower(),
				LanguageHelper.GetNumericSuffix(months, NumericStringKeys.Months, ConfigLanguage.I.Language));
		}

		#region Private variables
		private bool _isStatsBuilt;

		public bool IsStatsBuilt
		{
			get { return _isStatsBuilt; }
			set
			{
				_isStatsBuilt = value;

				RaisePropertyChanged(nameof(IsStatsBuilt));
			}
		}

		private bool _isDatabaseEmpty;

		public bool IsDatabaseEmpty
		{
			get { return _isDatabaseEmpty; }
			set
			{
				// The equality guard keeps the auto-import handlers from being subscribed twice
				// for repeated true assignments.
				if (_isDatabaseEmpty == value)
					return;

				_isDatabaseEmpty = value;

				// Auto-import events are only listened to while the database is empty. The first
				// hand or summary that arrives sets this to false, which unsubscribes both
				// handlers again.
				if (value)
				{
					Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnSingleHandImported);
					Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Subscribe(OnSingleTournamentSummaryImported);
				}
				else
				{
					Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(OnSingleHandImported);
					Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Unsubscribe(OnSingleTournamentSummaryImported);
				}

				RaisePropertyChanged(nameof(IsDatabaseEmpty));
			}
		}

		private void OnSingleHandImported(Hand obj)
		{
			IsDatabaseEmpty = false;
			// A hand that was auto-imported is counted as built, which enables Clear Stats without
			// querying the database.
			HasBuiltStatistics = true;
		}

		private void OnSingleTournamentSummaryImported(ParseAndProcess.Entities.TournamentSummaryParseData summary)
		{
			IsDatabaseEmpty = false;
			HasBuiltStatistics = true;
		}

		private bool _isImporting;

		public bool IsImporting
		{
			get { return _isImporting; }
			set
			{
				_isImporting = value;

				RaisePropertyChanged(nameof(IsImporting));
			}
		}

		private bool _hasBuiltStatistics;
		public bool HasBuiltStatistics
		{
			get { return _hasBuiltStatistics; }
			set
			{
				_hasBuiltStatistics = value;

				RaisePropertyChanged(nameof(HasBuiltStatistics));
			}
		}

		private bool _isImportCompleted;

		public bool IsImportCompleted
		{
			get { return _isImportCompleted; }
			set
			{
				_isImportCompleted = value; 

				RaisePropertyChanged(nameof(IsImportCompleted));
			}
		}

		private string _lightImportProgressResult;

		public string LightImportProgressResult
		{
			get { return _lightImportProgressResult; }
			set
			{
				_lightImportProgressResult = value;

				RaisePropertyChanged(nameof(LightImportProgressResult));
			}
		}

		private string _buildStatsProgressResult;

		public string BuildStatsProgressResult
		{
			get { return _buildStatsProgressResult; }
			set
			{
				_buildStatsProgressResult = value;

				RaisePropertyChanged(nameof(BuildStatsProgressResult));
			}
		}

		private bool _isStopped;

		public bool IsStopped
		{
			get { return _isStopped; }
			set
			{
				_isStopped = value;

				RaisePropertyChanged(nameof(IsStopped));
			}
		}

		//LightImport is a step of Import
		private bool _isLightImporting;

		public bool IsLightImporting
		{
			get { return _isLightImporting; }
			set
			{
				_isLightImporting = value;

				RaisePropertyChanged(nameof(IsLightImporting));
			}
		}

		//BuildStats is a step of Import
		private bool _isBuildingStatistics;

		public bool IsBuildingStatistics
		{
			get { return _isBuildingStatistics; }
			set
			{
				_isBuildingStatistics = value;

				RaisePropertyChanged(nameof(IsBuildingStatistics));
			}
		}

		private bool _allowStopCommand;

		public bool AllowStopCommand
		{
			get { return _allowStopCommand; }
			set
			{
				_allowStopCommand = value;

				RaisePropertyChanged(nameof(AllowStopCommand));
			}
		}

		#endregion

		private string _importPeriod;
		public string ImportPeriod
		{
			get { return _importPeriod; }
			set
			{
				// The period is saved only on a real change made after construction. The stored
				// value is the list index, which equals the month count read by
				// MinDatePlayedToImport.
				if (_importPeriod != value)
				{
					if (!_suppressImportPeriodSave)
					{
						ConfigImport.I.LastMonthsToImport = AvailableImportPeriods.IndexOf(value);
						ConfigImport.I.Save();
					}
				}

				_importPeriod = value;
				RaisePropertyChanged(nameof(ImportPeriod));
			}
		}

		public DateTime MinDatePlayedToImport
		{
			get
			{
				// A value of 0 returns DateTime.MinValue, which BuildStatsAsync treats as having
				// no date filter. Otherwise the value is months back from now, so 3 gives today's
				// date three months earlier.
				if (ConfigImport.I.LastMonthsToImport == 0)
					return DateTime.MinValue;
				return DateTime.Now.AddMonths(-ConfigImport.I.LastMonthsToImport);
			}
		}

		private List<string> _availableImportPeriods;

		public List<string> AvailableImportPeriods
		{
			get { return _availableImportPeriods; }
			set
			{
				_availableImportPeriods = value;
			}
		}

		#region Commands

		private void SubscribeCommands()
		{
			ImportFromDirectoryCommand = new RelayCommand(ImportFromDirectoryExecute, ImportFromDirectoryCanExecute);
			ImportFromFilesCommand = new RelayCommand(ImportFromFilesExecute, ImportFromFilesCanExecute);
			ClearStatsCommand = new RelayCommand(ClearStatsCommandExecute, ClearStatsCommandCanExecute);
			BuildStatsCommand = new RelayCommand(BuildStatsCommandExecute, BuildStatsCommandCanExecute);
			// StopCommandCanExecute returns false while the token source is null, so this
			// cancellation only runs after an import has created one.
			StopCommand = new RelayCommand(() => _cancellationTokenSource.Cancel(), StopCommandCanExecute);
		}

		private ICommand _importFromDirectoryCommand;
		public ICommand ImportFromDirectoryCommand
		{
			get { return _importFromDirectoryCommand; }
			set { _importFromDirectoryCommand = value; }
		}

		private ICommand _importFromFilesCommand;
		public ICommand ImportFromFilesCommand
		{
			get { return _importFromFilesCommand; }
			set { _importFromFilesCommand = value; }
		}

		public ICommand ImportFromSideDatabaseCommand
		{
			// A new command object is returned on every read of this property.
			get { return new RelayCommand(ImportFromSideDatabaseExecute, ImportFromSideDatabaseCanExecute); }
		}

		private ICommand _buildStatsCommand;
		public ICommand BuildStatsCommand
		{
			get { return _buildStatsCommand; }
			set { _buildStatsCommand = value; }
		}

		private ICommand _clearStatsCommand;
		public ICommand ClearStatsCommand
		{
			get { return _clearStatsCommand; }
			set { _clearStatsCommand = value; }
		}

		private ICommand _stopCommand;
		public ICommand StopCommand
		{
			get { return _stopCommand; }
			set { _stopCommand = value; }
		}
		#endregion

		#region Commands methods

		//action command methods
		public async void ImportFromDirectoryExecute()
		{
			// Returns early when the profile dialog returns false, or when the user declines
			// either consistency prompt.
			if (ImportProfilesDialogService.ShowDialogIfRequired() == false)
				return;

			if (!ConfirmHandHistoryConsistency() || !ConfirmPlayersPdiConsistency())
				return;

			// The folder dialog runs through a task, and null means the user picked no folder.
			string dir = await Task.Factory.StartNew(() =>
			{
				return Workflow.Get<IFileDialogs>().ChooseDirectory(null);
			});

			if (dir == null)
				return;

			string[] files = null;
			bool hasAnyImportableFile = false;

			try
			{
				_importImportInProgress = true;

				// The folder and all its subfolders are listed, and the import only starts if at
				// least one file has a supported hand history format. If listing fails, the
				// exception is logged, hasAnyImportableFile stays false and nothing is imported.
				files = await Task.Run(() => Directory.GetFiles(dir, "*", SearchOption.AllDirectories));

				hasAnyImportableFile = await Task.Run(() => files.Any(HhFileFormatHelper.HasSupportedHhFileFormat));
			}
			catch (Exception ex)
			{
				LogSessions.Import.LogException("in ImportViewModel.ImportFromDirectoryExecute", ex);
			}
			finally
			{
				_importImportInProgress = false;
			}

			if (hasAnyImportableFile)
			{
				// The file list found here is passed on so that ImportDirectoryAsync does not scan
				// the folder again.
				await ImportDirectoryAsync(dir, (_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport, files);
			}
		}


		public async void ImportFromFilesExecute()
		{
			// The do/while(0 == 1) block runs once; each break ends the command early, just like a
			// return.
			do
			{
				if (ImportProfilesDialogService.ShowDialogIfRequired() == false)
					break;

				if (!ConfirmHandHistoryConsistency() || !ConfirmPlayersPdiConsistency())
					break;

				List<string> tempFiles = await Task.Factory.StartNew(() =>
				{
					return Workflow.Get<IFileDialogs>().ChooseFiles(true, null);
				});

				if (tempFiles == null || !tempFiles.Any())
					break;

				// Only files with hand history extensions are passed to the light import.
				await ImportLightFromFilesAsync(tempFiles.WithHandHistoryFilesExtensions(), (_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
			}
			while (0 == 1);
		}

		public async void ImportFromSideDatabaseExecute()
		{
			do
			{
				if (ImportProfilesDialogService.ShowDialogIfRequired() == false)
					break;

				if (!ConfirmHandHistoryConsistency() || !ConfirmPlayersPdiConsistency())
					break;

				// The dialog is seeded with the last saved side connection, or with a blank
				// ServerConnection when none is saved.
				DatabaseDialogResult databaseDialogResult = Workflow.Get<IDatabaseDialogService>().ShowDialog(
					ConfigAutoImport.I.SideServerConnection ?? new ServerConnection(),
					DatabaseTypesHelper.AllDatabaseTypes, null, false, false, new DatabaseFilterImport());

				// Stops when the dialog returns no connection or a blank database name.
				if (databaseDialogResult == null || databaseDialogResult.ServerConnection == null || string.IsNullOrWhiteSpace(databaseDialogResult.DatabaseName))
					break;

				await ImportLightFromSideTrackerDatabaseAsync(databaseDialogResult.ServerConnection, databaseDialogResult.DatabaseName,
					MinDatePlayedToImport, (_cancellationTokenSource = new CancellationTokenSource()).Token);
			} while (false);
		}

		public async void BuildStatsCommandExecute()
		{
			if (ImportProfilesDialogService.ShowDialogIfRequired() == false)
				return;

			if (!ConfirmHandHistoryConsistency() || !ConfirmPlayersPdiConsistency())
				return;

			// Raises the event for a build that no light import came before, then builds with a
			// new token and the selected period.
			BuildStatsWithoutLightImportStarted();

			await BuildStatsAsync((_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
		}

		private bool ConfirmHandHistoryConsistency()
		{
			// Passes straight away once the hand history is marked consistent. An empty database
			// marks it consistent and passes; otherwise only a Yes answer to the warning lets the
			// import go on.
			if (DatabaseService.IsHandHistoryConstistent)
				return true;

			if (DatabaseService.IsDatabaseEmpty())
			{
				DatabaseService.IsHandHistoryConstistent = true;
				return true;
			}

			return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(global::ZenreVex.Properties.MainWindow.LighImportConsistencyWarning, false) == MessageBoxResult.Yes;
		}

		private bool ConfirmPlayersPdiConsistency()
		{
			if (DatabaseService.IsPlayersPdiConsistent)
				return true;

			// With no built hands there is no player data to compare against, so the flag is set
			// and no prompt is shown.
			if (!new UnbuiltHandsProvider().HasBuiltHands())
			{
				DatabaseService.IsPlayersPdiConsistent = true;
				return true;
			}

			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(global::ZenreVex.Properties.MainWindow.BuildStatsConsistencyError, true) != MessageBoxResult.Yes)
				return false;

			return true;
		}

		//helper methods
		private async Task ImportDirectoryAsync(string directory, CancellationToken cancellationToken, DateTime minDatePlayed, string[] files = null)
		{
			// The chosen directory is saved to the config before the import begins.
			ConfigImport.I.LastImportDirectory = directory;
			ConfigImport.I.Save();

			// When filtering the given file list yields null, the directory is scanned again
			// through HandsFromFilesProvider.
			await ImportLightFromFilesAsync(files.WithHandHistoryFilesExtensions() ?? HandsFromFilesProvider.GetHhFiles(directory), cancellationToken, minDatePlayed);
		}

		private void OnLightImportStarted(LightImportObserver observer)
		{
			// IsDatabaseEmpty is read before any hands are imported, which decides which start
			// event is raised.
			if (IsDatabaseEmpty)
				FirstLightImportStarted();
			else
				NotFirstLightImportStarted();

			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

			IsLightImporting = true;
			PrepareMenuControls();

			// The progress view model is bound to this observer, and the same observer is passed
			// on to the import itself.
			LightImportProgress = new ProgressViewModel(observer);
			observer.OnPreviewStarted();

			// While the players' base stats finish loading, a description with no progress bar is
			// shown. WaitLoadingPlayers blocks the calling thread until they are loaded, and only
			// then does the hand loading start.
			observer.PerformingProgresslessOperation = true;
			observer.CurrentOperationDescription = global::ZenreVex.Properties.MainWindow.LoadingPlayersBaseStats;
			observer.OnOperationChanged();
			Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
			observer.CurrentOperationDescription = global::ZenreVex.Properties.MainWindow.LoadingHandHistoriesIntoDb;
			observer.OnOperationChanged();

			observer.OnStarted();
		}

		private void PrepareMenuControls()
		{
			IsImporting = true;
			IsStopped = false;
			IsImportCompleted = false;
		}

		private async Task ImportLightFromSideTrackerDatabaseAsync(ServerConnection sc,
			string databaseName,
			DateTime minDatePlayed,
			CancellationToken cancellationToken)
		{
			LightImportObserver lightImportObserver = new LightImportObserver();
			OnLightImportStarted(lightImportObserver);

			// The side tracker service is made off the UI thread. It is used to tag the telemetry
			// event with the tracker type and to fetch hands played since minDatePlayed.
			ISideTrackerService iSideTrackerDbService = await Task.Factory.StartNew(() =>
			{
				return SideTrackersHelper.GetSideTrackerService(sc, databaseName);
			});

			Telemetric.Main.TrackEvent(TeleEvents.ImportFromSideDatabaseStarted, new Dictionary<string, string> { { TeleProperties.SideTrackerDatabase, SideTrackersHelper.GetSideTracker(iSideTrackerDbService) } }, null);

			await Task.Factory.StartNew(() =>
			{
				ImportHelper.ImportLightFromHh(iSideTrackerDbService.GetAllHands(minDatePlayed), cancellationToken, lightImportObserver,
					minDatePlayed);
			});

			await OnLightImportCompleted(lightImportObserver, cancellationToken, minDatePlayed);
		}

		//helper methods
		private async Task ImportLightFromFilesAsync(IEnumerable<string> files,
			CancellationToken cancellationToken,
			DateTime minDatePlayed)
		{
			if (files == null)
			{
				ZenreVex.Common.LogSessions.Import.LogErrorUnqiue("files == null in ImportLightFromFilesAsync", null, Level.Warning);
				return;
			}

			LightImportObserver lightImportObserver = new LightImportObserver();
			OnLightImportStarted(lightImportObserver);

			// The file sequence is counted on a background task so the observer can report
			// progress against a known total.
			int filesCount = await Task.Run(() => files.Count());
			lightImportObserver.FilesToImportCount = filesCount;

			lightImportObserver.PerformingProgresslessOperation = false;

			await Task.Factory.StartNew(() =>
			{
				ImportHelper.ImportLightFromFiles(files, cancellationToken, lightImportObserver, minDatePlayed);
			});

			await OnLightImportCompleted(lightImportObserver, cancellationToken, minDatePlayed);
		}

		private async Task OnLightImportCompleted(LightImportObserver lightImportObserver, CancellationToken cancellationToken, DateTime minDatePlayed)
		{
			// The summary looks like the loading label, the observer's progress details and the
			// elapsed time as hh:mm:ss, for example "Loading: ..., 00:02:15".
			LightImportProgressResult = global::ZenreVex.Properties.MainWindow.LoadingHandHistories + ": " +
				lightImportObserver.ProgressDetails + ", " + lightImportObserver.ElapsedTime.ToString(@"hh\:mm\:ss");

			IsLightImporting = false;

			// On cancellation the build step is skipped and the controls are reset.
			// ManualImportStopped is then published on a background task that is not awaited.
			if (cancellationToken.IsCancellationRequested)
			{
				BuildStatsProgressResult = null;
				IsStopped = true;
				IsImporting = false;
				CorrectEnablingAfterProcess();
				CommandManager.InvalidateRequerySuggested();

				Task.Factory.StartNew(() =>
				{
					Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
				});
				return;
			}

			// The build receives the same token and date, so a later Stop still cancels it.
			BuildStatsAfterLightImportStarted();

			await BuildStatsAsync(cancellationToken, minDatePlayed);
		}

		/// <summary>
		/// Builds statistics for the imported hands
		/// </summary>
		public async Task BuildStatsAsync(CancellationToken cancellationToken, DateTime minDatePlayed)
		{
			// Called both on its own and after a light import, so the import flags are set again
			// here.
			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

			PrepareMenuControls();
			IsBuildingStatistics = true;

			IUnbuiltHandsProvider unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();
			UnbuiltTournamentSummariesProvider unbuiltTournamentSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();

			using (BuildStatsWorkerObserver observer = new BuildStatsWorkerObserver())
			{
				BuildStatsProgress = new ProgressViewModel(observer);

				observer.OnPreviewStarted();
				observer.PerformingProgresslessOperation = true;

				// With no date limit, all unbuilt hands are counted. With a limit, the count can't
				// be stopped while it runs, because AllowStopCommand is false until the count
				// returns.
				if (minDatePlayed == DateTime.MinValue)
				{
					observer.HandsCountToImport = await Task.Factory.StartNew(() =>
																				{
																					return unbuiltHandsProvider.GetUnbuiltHandsCount();
																				});
				}
				else
				{
					observer.CurrentOperationDescription = global::ZenreVex.Properties.MainWindow.CountingHandsUpToDate;

					AllowStopCommand = false;

					observer.HandsCountToImport = await Task.Factory.StartNew(() =>
																				{
																					return unbuiltHandsProvider.GetUnbuiltHandsCount(minDatePlayed);
																				});

					AllowStopCommand = true;
				}

				observer.PerformingProgresslessOperation = false;
				observer.CurrentOperationDescription = global::ZenreVex.Properties.MainWindow.BuildStatsOperationDescription;
				observer.PerformingProgresslessOperation = true;

				// "Preparing database" is shown without progress until the first hand is handled,
				// and then the handler switches to the build description with a progress bar.
				observer.CurrentOperationDescription = global::ZenreVex.Properties.MainWindow.PreparingDatabase;

				observer.FirstItemHandled += () =>
				{
					observer.PerformingProgresslessOperation = false;
					observer.CurrentOperationDescription = global::ZenreVex.Properties.MainWindow.BuildStatsOperationDescription;
				};

				await Task.Factory.StartNew(() =>
				{
					// The same date rule picks between the unfiltered and date-filtered unbuilt
					// hands.
					ImportHelper.BuildStats(minDatePlayed == DateTime.MinValue ? unbuiltHandsProvider.GetUnbuiltHands() : unbuiltHandsProvider.GetUnbuiltHands(minDatePlayed), cancellationToken, observer);
				});

				// Tournament summaries are only processed after hands when nothing was cancelled.
				// The observer is restarted for this pass, and only summaries starting on or after
				// minDatePlayed are taken, unless minDatePlayed is MinValue.
				if (!cancellationToken.IsCancellationRequested && unbuiltTournamentSummariesProvider.HasAnyUnbuiltSummaries())
				{
					observer.OnPreviewStarted();
					observer.OnStarted();

					observer.CurrentOperationDescription = global::ZenreVex.Properties.MainWindow.ProcessingTournamentSummaries;

					await Task.Run(() =>
					{
						TournamentSummariesImportHelper.ImportSummaries(unbuiltTournamentSummariesProvider.GetUnbuiltSummaries().Where(x => minDatePlayed == DateTime.MinValue || x.Data.StartDate >= minDatePlayed), cancellationToken, observer);
					});

					observer.OnCompleted();
				}

				if (cancellationToken.IsCancellationRequested)
					IsStopped = true;
				else
					IsImportCompleted = true;

				// For example, 5000 hands in 100 seconds gives "Building statistics: 5000 Hands,
				// 50 hands/s, 00:01:40", using the localized labels.
				BuildStatsProgressResult = string.Format("{0}: {1} {2}, {3} {4}, {5}", global::ZenreVex.Properties.MainWindow.BuildingStatistics, observer.HandsProcessedCount, global::ZenreVex.Properties.MainWindow.Hands, (observer.Speed).Rounded(), global::ZenreVex.Properties.MainWindow.HandsPerSecond, observer.ElapsedTime.ToString(@"hh\:mm\:ss"));

				if (observer.TournamentSummariesBuilt > 0)
					BuildStatsProgressResult += $"\n{observer.TournamentSummariesBuilt} {(global::ZenreVex.Properties.MainWindow.TournamentSummariesProcessed)}";

				IsBuildingStatistics = false;
				IsImporting = false;

				// Flags are rechecked against the database, and WPF is asked to reevaluate
				// CanExecute, so the buttons reflect the final state.
				CorrectEnablingAfterProcess();
				CommandManager.InvalidateRequerySuggested();

				Task.Factory.StartNew(() =>
				{
					Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
				});
			}
		}

		/// <summary>
		/// Refreshes IsDatabaseEmpty, IsStatsBuilt and HasBuiltStatistics from the database
		/// </summary>
		private void CorrectEnablingAfterProcess()
		{
			IUnbuiltHandsProvider unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();

			UnbuiltTournamentSummariesProvider hudCashUnbuiltTournamentSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();

			IsDatabaseEmpty = DatabaseService.IsDatabaseEmpty();
			// Stats count as built only when the database has data and holds no unbuilt hands or
			// summaries. Built statistics exist if any hand or summary has been built.
			IsStatsBuilt = !IsDatabaseEmpty && !unbuiltHandsProvider.HasUnbuiltHands() && !hudCashUnbuiltTournamentSummariesProvider.HasAnyUnbuiltSummaries();
			HasBuiltStatistics = unbuiltHandsProvider.HasBuiltHands() || hudCashUnbuiltTournamentSummariesProvider.HasAnyBuiltSummary();

			// A completed state is kept only if everything is now built, so a partial date-limited
			// build does not show as complete.
			if (IsImportCompleted)
				IsImportCompleted = IsStatsBuilt;
		}

		//condition methods
		private bool ImportFromDirectoryCanExecute()
		{
			// The three import commands share one rule: no directory scan and no import may be
			// running.
			return !_importImportInProgress && !IsImporting;
		}

		private bool ImportFromFilesCanExecute()
		{
			return !_importImportInProgress && !IsImporting;
		}

		private bool ImportFromSideDatabaseCanExecute()
		{
			return !_importImportInProgress && !IsImporting;
		}

		private bool BuildStatsCommandCanExecute()
		{
			// A build is offered only for a non-empty database that still has unbuilt data and no
			// running operation.
			if (IsDatabaseEmpty)
				return false;

			if (IsImporting)
				return false;

			if (IsStatsBuilt)
				return false;

			return !_importImportInProgress;
		}

		private bool ClearStatsCommandCanExecute()
		{
			// Clearing needs built statistics, a database with data and no running operation.
			if (!HasBuiltStatistics)
				return false;

			if (IsImporting)
				return false;

			if (IsDatabaseEmpty)
				return false;

			return !_importImportInProgress;
		}

		private bool StopCommandCanExecute()
		{
			// Stop is disabled while the date-limited count runs, before any token exists and
			// outside of imports.
			if (!AllowStopCommand)
				return false;

			if (!IsImporting)
				return false;

			if (_cancellationTokenSource == null)
				return false;

			return !_importImportInProgress;
		}

		private void ClearStatsCommandExecute()
		{
			// Statistics are cleared only when the user answers Yes, after which the flags are
			// reread so Build Stats becomes available again.
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(global::ZenreVex.Properties.MainWindow.AreYouSureClearStats, false) != MessageBoxResult.Yes)
				return;

			UnbuiltHandsProvider.ClearAllStatistics();

			CorrectEnablingAfterProcess();
		}

		#endregion
	}
}
