/*
 * Edits one stored range report and runs its build. SetModel copies the report, and the header of
 * any stored result, into bindable properties. GetModel writes them back, and SaveReport saves
 * that model whenever a tracked setting, the base stats range, a parseable expression or a custom
 * dialog choice changes. Build and Rebuild validate, save the settings, run RangeReportBuilder
 * with an observer that drives BuildProgress, store the result on a worker task and show it. Stop
 * cancels the token source made by the latest build. Event aggregator subscriptions reload the
 * lists of markers, game types, profiles and aliases when their sources change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Common.Controls.CustomControls;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.RangeResearch
{
    public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
    {
        #region Declarations

        //Dependencies
        private readonly IRangeResearchDbService dbService;

        //Members
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Set once in the constructor; its setter raises no change notification.
        /// </summary>
        private List<Rooms> availableRooms;
        /// <summary>
        /// True only while BuildReportAsync writes the result to the database; CanStop reads it so
        /// Stop is not offered during that step.
        /// </summary>
        private bool isSaving;

        //Properties
        private List<PopupProfile> availableProfiles;
        private List<ColorMarker> availableColorMarkers;
        private List<GameTypeOption> availableGameTypes;
        private List<PlayerAlias> availableAliases;
        private PlayerAlias selectedAlias;
        private bool isNameInEditMode;
        private BaseStatsRangeViewModel baseStatsRange;
        private StatisticalExpressionViewModel expression;
        private bool isFish;
        private bool isReg;
        private ColorMarker colorMarker;
        private GameTypeOption gameType;
        private ProgressViewModel buildProgress;
        private bool hasReportResult;
        private string buildProgressResult;
        private PopupProfile popupProfile;
        private Rooms room;
        private bool isOpeningReport;
        private double loadReportProgressPercents;
        private RangeReportResultViewModel result;
        private bool isReportTabSelected;
        private CustomFilterDialogViewModel customFilterDialog;
        private CustomPopupDialogViewModel customPopupDialog;
        private bool isCustomPopupDialogAvailable;
        private bool isCustomFilterDialogAvailable;

        #endregion


        #region Constructor

        /// <summary>
        /// Shows the report; each change of its settings saves it. The lists of rooms, game
        /// types, popup profiles, color markers and aliases follow their repositories.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeReportViewModel(RangeReport model)
            : base(model, false)
        {
            // Resolved before SetModel runs, because SetModel reads the stored report header
            // through it.
            dbService = Workflow.Get<IRangeResearchDbService>();

            // Distinct drops the repeated entries that Enum.GetValues returns when two enum names
            // share one value.
            AvailableRooms = Enum.GetValues(typeof(Rooms)).Cast<Rooms>().Distinct().ToList();
            AvailableGameTypes = ConfigGameTypes.I.GameTypes;
            // PopupProfile and SelectedAlias, assigned in SetModel, come from the same
            // repositories these lists read.
            LoadProfiles();
            LoadAliases();

            SetModel(model);

            // After SetModel, so a stored marker stays selected and only an empty selection
            // takes the "no marker" entry.
            LoadColorMarkers();

            // Attached after SetModel and LoadColorMarkers, so the property assignments made while
            // the view model is filled do not each trigger a save.
            BaseStatsRange.Changed += OnBaseStatsRangeChanged;
            Expression.PropertyChanged += OnExpressionPropertyChanged;
            PropertyChanged += OnReportPropertyChanged;

            // Each handler below reloads only the list its event concerns; the current selections
            // are left as they are.
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigColorMarkers>>().Subscribe(OnColorMarkersChanged);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(OnGameTypesChanged);
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<PopupProfile>>().Subscribe(OnPopupProfileAdded);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(OnPopupProfileUpdated);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PopupProfile>>().Subscribe(OnPopupProfileDeleted);
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Subscribe(OnAliasAdded);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(OnAliasUpdated);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(OnAliasDeleted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(RangeReport model)
        {
            base.SetModel(model);

            BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange);
            Expression = new StatisticalExpressionViewModel(model.Expression, true) { ShouldBeBoolean = true };
            IsReg = model.IsReg;
            IsFish = model.IsFish;
            // Guid.Empty means no marker. An id missing from the configuration also gives null
            // here, and LoadColorMarkers then selects its colorless placeholder.
            ColorMarker = model.ColorMarkerId != Guid.Empty ? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId) : null;
            // An id of 0 means no choice. Then, or when the id is not found, the first configured
            // game type is taken, and CanBuildReport needs a non-null GameType.
            GameType = model.GameTypeOptionId != 0 ? ConfigGameTypes.I.FindGameType(model.GameTypeOptionId) : null;
            GameType ??= ConfigGameTypes.I.GameTypes.FirstOrDefault();
            // Falls back to the first profile in the repository when the stored id does not
            // resolve to an entity.
            PopupProfile = model.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
            // A null room in the model shows as Rooms.Unknown; GetModel maps Unknown back to null.
            Room = (Rooms)(model.Room ?? Rooms.Unknown);

            // A header exists once a result has been stored for this report id; its counts rebuild
            // the summary shown before any new build.
            var reportHeader = dbService.GetReportHeader(model.Id);
            if (reportHeader != null)
            {
                // Custom filter or popup reports show players found and hands processed. Other
                // reports show ratios: with PlayersFound 12, PlayersProcessed 300 and
                // PlayersLoaded 10 the text reads "12/300 …, 10/12 …".
                BuildProgressResult = reportHeader.Report.IsCustomFilterReport || reportHeader.Report.IsCustomPopupReport
                    ? $"{reportHeader.PlayersFound} {Properties.RangeResearch.PlayersFound}, {reportHeader.HandsProcessed} {Properties.RangeResearch.HandsProcessed}"
                    : $"{reportHeader.PlayersFound}/{reportHeader.PlayersProcessed} {Properties.RangeResearch.PlayersFound}, {reportHeader.PlayersLoaded}/{reportHeader.PlayersFound} {Properties.RangeResearch.PlayersLoaded}";

                // A default DateTime means no build date was stored, so the "built" line is left
                // off.
                if (reportHeader.DateBuilt != default)
                    BuildProgressResult += $"\n{Properties.RangeResearch.Built} {reportHeader.DateBuilt}";
            }

            // An alias id of 0 means no alias; SelectedAlias is then left unset and GetModel
            // writes 0 back.
            if (model.AliasId != 0)
            {
                SelectedAlias = model.AliasId.GetEntity<PlayerAlias>();
            }

            // Both dialogs are recreated on every SetModel, and the handlers below are attached to
            // the new instances.
            CustomFilterDialog = new CustomFilterDialogViewModel(model.CustomFilter) { EntityName = PropertiesHelper<Properties.Common>.GetValue("Stat") };
            CustomPopupDialog = new CustomPopupDialogViewModel(model.CustomPopup);

            // A custom popup and a custom filter exclude each other: picking a popup clears the
            // filter and disables the filter dialog until the popup is cleared.
            CustomPopupDialog.SelectedEntityChanged += popup => 
            {
                if (popup != null)
                {
                    CustomFilterDialog.Entity = null;

                    // When a result is already shown, its stored header takes the new popup and is
                    // saved, and the result is marked not loaded.
                    if (Result?.Result?.Header?.Report != null)
                    {
                        Result.Result.Header.Report.CustomPopup = popup;
                        dbService.SaveReportHeader(Result.Result.Header);
                        Result.IsLoaded = false;
                    }
                }

                IsCustomFilterDialogAvailable = popup == null;

                // Runs for a cleared popup as well, so removing the choice is saved too.
                SaveReport();
            };

            // Mirror of the popup handler: picking a filter clears the popup and disables the
            // popup dialog until the filter is cleared.
            CustomFilterDialog.SelectedEntityChanged += filter => 
            {
                if (filter != null)
                    CustomPopupDialog.Entity = null;

                IsCustomPopupDialogAvailable = filter == null;

                SaveReport();
            };

            // The starting availability comes from the model, so a report that holds a popup opens
            // with the filter dialog disabled, and the reverse.
            IsCustomFilterDialogAvailable = model.CustomPopup == null;
            IsCustomPopupDialogAvailable = model.CustomFilter == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override RangeReport GetModel(RangeReport model)
        {
            // Fills the given instance and returns it; the parameterless GetModel() used by
            // SaveReport and the build commands is the base class entry point.
            base.GetModel(model);

            // The placeholder marker has a null Color, so choosing it stores Guid.Empty, which
            // SetModel reads back as no marker.
            model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;
            model.BaseStatsRange = BaseStatsRange.GetModel();
            model.Expression = Expression.GetModel();
            model.IsReg = IsReg;
            model.IsFish = IsFish;
            model.GameTypeOptionId = GameType.Id;
            // Unknown is stored as null, matching the mapping in SetModel.
            model.Room = Room == Rooms.Unknown ? null : Room;
            // 0 stands for "none" for both ids, the value SetModel checks before resolving them.
            model.PopupProfileId = PopupProfile?.Id ?? 0;
            model.AliasId = SelectedAlias?.Id ?? 0;
            model.CustomFilter = CustomFilterDialog.Entity;
            model.CustomPopup = CustomPopupDialog.Entity;

            return model;
        }
        #endregion


        #region Properties

        #region Visual

        public List<Rooms> AvailableRooms
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => availableRooms;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => availableRooms = value;
        }

        public List<PopupProfile> AvailableProfiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => availableProfiles;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { availableProfiles = value; RaisePropertyChanged(); }
        }
        public List<ColorMarker> AvailableColorMarkers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => availableColorMarkers;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { availableColorMarkers = value; RaisePropertyChanged(); }
        }
        public List<GameTypeOption> AvailableGameTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => availableGameTypes;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { availableGameTypes = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// LoadAliases puts a null entry first, so the list offers "no alias".
        /// </summary>
        public List<PlayerAlias> AvailableAliases
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => availableAliases;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { availableAliases = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// A change is saved through OnReportPropertyChanged.
        /// </summary>
        public PlayerAlias SelectedAlias
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => selectedAlias;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { selectedAlias = value; RaisePropertyChanged(); }
        }

        public bool IsNameInEditMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isNameInEditMode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isNameInEditMode = value; RaisePropertyChanged(); }
        }
        #endregion


        #region Properties

        public BaseStatsRangeViewModel BaseStatsRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => baseStatsRange;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { baseStatsRange = value; RaisePropertyChanged(); }
        }

        public StatisticalExpressionViewModel Expression
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expression;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { expression = value; RaisePropertyChanged(); }
        }

        public bool IsFish
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isFish;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isFish = value; RaisePropertyChanged(); }
        }

        public bool IsReg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isReg;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isReg = value; RaisePropertyChanged(); }
        }

        public ColorMarker ColorMarker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => colorMarker;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { colorMarker = value; RaisePropertyChanged(); }
        }

        public GameTypeOption GameType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => gameType;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { gameType = value; RaisePropertyChanged(); }
        }
        #endregion


        #region Visual

        public ProgressViewModel BuildProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => buildProgress;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { buildProgress = value; RaisePropertyChanged(); }
        }

        public bool HasReportResult
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => hasReportResult;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hasReportResult = value; RaisePropertyChanged(); }
        }

        public string BuildProgressResult
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => buildProgressResult;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { buildProgressResult = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Not among the property names OnReportPropertyChanged saves on; its value reaches the
        /// stored report with the next GetModel.
        /// </summary>
        public PopupProfile PopupProfile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => popupProfile;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { popupProfile = value; RaisePropertyChanged(); }
        }
        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => room;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { room = value; RaisePropertyChanged(); }
        }

        public bool IsOpeningReport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isOpeningReport;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isOpeningReport = value; RaisePropertyChanged(); }
        }

        public double LoadReportProgressPercents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => loadReportProgressPercents;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { loadReportProgressPercents = value; RaisePropertyChanged(); }
        }

        public RangeReportResultViewModel Result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => result;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { result = value; RaisePropertyChanged(); }
        }

        public bool IsReportTabSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isReportTabSelected;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isReportTabSelected = value; RaisePropertyChanged(); }
        }

        public CustomFilterDialogViewModel CustomFilterDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => customFilterDialog;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { customFilterDialog = value; RaisePropertyChanged(); }
        }

        public CustomPopupDialogViewModel CustomPopupDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => customPopupDialog;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { customPopupDialog = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// True when a custom popup or custom filter is chosen; ValidateBeforeBuild then allows a
        /// build even with no built hands.
        /// </summary>
        public bool ContainsStatsToBuild => CustomPopupDialog.Entity != null || CustomFilterDialog.Entity != null;

        public bool IsCustomPopupDialogAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isCustomPopupDialogAvailable;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isCustomPopupDialogAvailable = value; RaisePropertyChanged(); }
        }

        public bool IsCustomFilterDialogAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isCustomFilterDialogAvailable;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isCustomFilterDialogAvailable = value; RaisePropertyChanged(); }
        }
        #endregion


        #region Commands

        /// <summary>
        /// A new RelayCommand is made on each read; BuildReportAsync calls
        /// CommandManager.InvalidateRequerySuggested after starting and after finishing so the
        /// can-execute checks are run again.
        /// </summary>
        public ICommand BuildReportCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(BuildReport, CanBuildReport);
        }

        public ICommand RebuildReportCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(RebuildReport, CanRebuildReport);
        }

        public ICommand StopCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(Stop, CanStop);
        }
        #endregion

        #endregion


        #region Methods

        #region Buttons

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void RebuildReport()
        {
            if (ValidateBeforeBuild())
            {
                await Task.Factory.StartNew(DeleteReport);

                // The entity returned by SaveEntity is the one that is built, so the build uses
                // the settings just written.
                await BuildReportAsync(MultyEntityExtensions.SaveEntity(GetModel()));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void BuildReport()
        {
            if (ValidateBeforeBuild())
            {
                await BuildReportAsync(MultyEntityExtensions.SaveEntity(GetModel()));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task BuildReportAsync(RangeReport report)
        {
            var reportResult = default(RangeReportResult);

            // Cleared first, so the old summary is hidden and HasReportResult stays false for the
            // whole build.
            BuildProgressResult = null;
            HasReportResult = false;

            //Create Report builder
            var playersCount = Workflow.Get<PlayersRepository>().PlayersCount;
            // The observer is given the repository's player count and collects the counts and
            // elapsed time read back after the build.
            var observer = new RangeReportBuildObserver(playersCount);
            // IsWorking of this progress view model gates CanBuildReport, CanRebuildReport and
            // CanStop.
            BuildProgress = new ProgressViewModel(observer);
            var builder = new RangeReportBuilder(observer);

            // Asks WPF to requery the commands now that BuildProgress exists, so Stop can become
            // enabled.
            CommandManager.InvalidateRequerySuggested();

            //Report build cancellation
            cancellationTokenSource = new CancellationTokenSource();
            // Stop cancels this token. The source is replaced on every build, so only the latest
            // build can be cancelled.
            var reportData = await builder.BuildReportAsync(report, cancellationTokenSource.Token);
            // The header's counts come from the observer after the build, and DateTime.Now becomes
            // the build date that SetModel later shows.
            reportResult = new RangeReportResult
            {
                Data = reportData,
                Header = new RangeReportResultHeader(report, reportData.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now)
            };

            // The saving step is bracketed by observer calls and the isSaving flag, and the write
            // itself runs on a worker task.
            observer.OnSavingStarted();

            isSaving = true;

            await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult));

            isSaving = false;

            observer.OnSavingCompleted();

            // HasReportResult follows whether the builder returned data; true enables Rebuild
            // instead of Build.
            if (reportResult.Data != null)
            {
                HasReportResult = true;
            }
            else
            {
                HasReportResult = false;
            }

            // For ordinary reports, 10 players loaded of 300 processed after 65 seconds gives
            // "10/300 …, 00:01:05". Custom reports show players found and hands processed.
            BuildProgressResult = !report.IsCustomFilterReport && !report.IsCustomPopupReport
                ? $"{observer.LoadedPlayers}/{observer.PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, " +
                  $"{observer.ElapsedTime:hh\\:mm\\:ss}"
                : $"{observer.FoundPlayers} {Properties.RangeResearch.PlayersFound}, {observer.HandsProcessed} {Properties.RangeResearch.HandsProcessed}";

            // Requery again so the buttons match the finished state.
            CommandManager.InvalidateRequerySuggested();

            //Load and show result
            Result = new RangeReportResultViewModel(reportResult);
            Result.IsSelected = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Stop()
        {
            // CanStop allows this only while BuildProgress is working, and BuildProgress is set
            // only by a build that has already created the source.
            cancellationTokenSource.Cancel();
        }

        #endregion


        #region Actions

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteReport()
        {
            // Removes the stored result under the current model's id; RebuildReport runs it
            // through Task.Factory.StartNew.
            Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsGameTypeSelected()
        {
            return GameType != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadColorMarkers()
        {
            // Works on a copy of the configured markers with a colorless placeholder at index 0;
            // ??= keeps an existing selection and picks the placeholder only when none is set.
            AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();
            AvailableColorMarkers.Insert(0, new ColorMarker { Color = null });
            ColorMarker ??= AvailableColorMarkers.First();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadProfiles()
        {
            AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAliases()
        {
            // The leading null is the "no alias" entry; Union also drops repeated items.
            var items = new List<PlayerAlias> { null }.Union(Workflow.GetOrThrow<Repository<PlayerAlias>>().ListObjects);
            AvailableAliases = items.ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidateBeforeBuild()
        {
            // Blocks a build when the database holds no built hands, unless a custom popup or
            // filter gives the report stats to build.
            if (!HasBuiltHands() && !ContainsStatsToBuild)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.EmptyDatabaseMsg);
                return false;
            }

            // An empty expression is not checked. A non-empty one is verified once if needed, and
            // the build is refused if it still fails.
            if (!string.IsNullOrWhiteSpace(Expression.Value))
            {
                if (!Expression.IsVerified)
                    Expression.VerifyCommand.Execute(null);

                if (!Expression.IsVerified)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.VerifyExpressoinMsg);
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasBuiltHands()
        {
            return DatabaseService.GetBuiltHandsCount() > 0;
        }

        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveReport()
        {
            // Writes the current settings; the entity SaveEntity returns is not used here.
            MultyEntityExtensions.SaveEntity(GetModel());
        }

        #endregion


        #region Events

        #region IReportLoadingObserver Events

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPlayerDataLoaded()
        {
        }

        #endregion


        #region Repository events

        /// <summary>
        /// LoadColorMarkers rebuilds the list and keeps the current ColorMarker unless it is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnColorMarkersChanged(ConfigColorMarkers config)
        {
            LoadColorMarkers();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGameTypesChanged(ConfigGameTypes config)
        {
            // Assigns the new list so bindings refresh; GameType is not changed.
            AvailableGameTypes = ConfigGameTypes.I.GameTypes;
        }

        /// <summary>
        /// Every profile event reloads the whole list from the repository; the profile argument is
        /// not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileAdded(PopupProfile profile)
        {
            LoadProfiles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileUpdated(PopupProfile profile)
        {
            LoadProfiles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileDeleted(PopupProfile profile)
        {
            LoadProfiles();
        }


        /// <summary>
        /// Every alias event reloads the list the same way, keeping the null "no alias" entry
        /// first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAliasAdded(PlayerAlias alias)
        {
            LoadAliases();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAliasUpdated(PlayerAlias alias)
        {
            LoadAliases();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAliasDeleted(PlayerAlias alias)
        {
            LoadAliases();
        }
        #endregion


        #region Property Changed Events

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnReportPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these settings save on change. Visual and progress properties such as
            // IsNameInEditMode, BuildProgress or Result do not.
            if (e.PropertyName == nameof(IsReg) || e.PropertyName == nameof(ColorMarker) ||
                e.PropertyName == nameof(GameType) || e.PropertyName == nameof(Room) ||
                e.PropertyName == nameof(SelectedAlias))
            {
                SaveReport();
                return;
            }

            if (e.PropertyName == nameof(IsFish))
            {
                SaveReport();
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBaseStatsRangeChanged(BaseStatsRangeViewModel range)
        {
            // Any change raised by the base stats range view model saves the report.
            SaveReport();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExpressionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the text is stored, and only once every stat it names is known: a text still
            // being typed, or naming an unknown stat, is left to the verify error.
            if (e.PropertyName != nameof(Expression.Value))
                return;

            try
            {
                StatisticalExpression.ParseNames(Expression.Value);
            }
            catch (ArgumentException)
            {
                return;
            }

            SaveReport();
        }

        #endregion


        #region Validation

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanBuildReport()
        {
            // Before the first build BuildProgress is null; !null gives null and ?? true gives
            // true, so Build is enabled whenever a game type is set and there is no result.
            if (IsGameTypeSelected() && !HasReportResult)
                return !BuildProgress?.IsWorking ?? true;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanRebuildReport()
        {
            // Same check as CanBuildReport, but for a report that already has a result.
            if (IsGameTypeSelected() && HasReportResult)
                return !BuildProgress?.IsWorking ?? true;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanStop()
        {
            // Stop is offered only while the build runs and the result is not being saved.
            return (BuildProgress?.IsWorking ?? false) && !isSaving;
        }
        #endregion
        #endregion
    }
}
