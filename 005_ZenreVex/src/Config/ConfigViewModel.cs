using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window: one view model per page, each editing the live settings instance.
    /// Save writes every page whose settings differ from what was loaded.
    /// </summary>
    public class ConfigViewModel : ObservableObject
    {
        /// <summary>
        /// The choices offered for font sizes, as ConfigAutoView offers them.
        /// </summary>
        private static readonly List<double> FontSizes = new List<double> { 7, 9, 10, 11, 12, 14, 16, 18, 24, 30, 36, 42 };

        private static readonly List<int> CellHeights = new List<int> { 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 };

        private readonly List<Func<bool>> _saveIfChanged = new List<Func<bool>>();

        public ConfigViewModel()
        {
            AutoImport = Add(new ConfigAutoImportViewModel(ConfigAutoImport.I), x => x.SaveIfChanged());
            Databases = new ConfigDatabasesViewModel();
            Maintainance = new ConfigMaintainanceViewModel();
            Rooms = Add(new ConfigRoomsViewModel(ConfigRooms.I), x => x.SaveIfChanged());
            Currencies = Add(new ConfigCurrenciesViewModel(ConfigCurrencies.I) { AvailableCurrencieses = EnumHelper.GetValues<Currencies>().ToList() }, x => x.SaveIfChanged());
            Languages = Add(new ConfigLanguagesViewModel(ConfigLanguage.I), x => x.SaveIfChanged());
            Logging = Add(new ConfigLogginViewModel(ConfigLogging.I), x => x.SaveIfChanged());
            HudGeneral = Add(new ConfigHudGeneralViewModel(ConfigHudGeneral.I), x => x.SaveIfChanged());
            HudDataView = Add(new ConfigHudDataViewViewModel(ConfigHudDataView.I), x => x.SaveIfChanged());
            PopupDataView = Add(new ConfigPopupDataViewViewModel(ConfigPopupDataView.I), x => x.SaveIfChanged());
            StatsPopupGeneral = Add(new ConfigStatsPopupGeneralViewModel(ConfigStatsPopupGeneral.I), x => x.SaveIfChanged());
            StatsBuilding = Add(new ConfigStatsBuildingViewModel(ConfigStatsBuilding.I), x => x.SaveIfChanged());
            DataViewGeneral = Add(new ConfigDataViewGeneralViewModel(ConfigDataViewGeneral.I), x => x.SaveIfChanged());
            HandView = Add(new ConfigHandViewViewModel(ConfigHandView.I) { AvailableFontSizes = FontSizes }, x => x.SaveIfChanged());
            BetSizing = Add(new ConfigBetSizingViewModel(ConfigBetSizing.I), x => x.SaveIfChanged());
            BoardGroups = Add(new ConfigBoardGroupsViewModel(ConfigBoardGroups.I), x => x.SaveIfChanged());
            ColorMarkers = Add(new ConfigColorMarkersViewModel(ConfigColorMarkers.I), x => x.SaveIfChanged());
            Notes = Add(new ConfigNotesViewModel(ConfigNotes.I) { AvailableFontSizes = FontSizes }, x => x.SaveIfChanged());
            NotesIcon = Add(new ConfigNotesIconViewModel(ConfigNotesIcon.I), x => x.SaveIfChanged());
            PreflopDiagram = Add(new ConfigPreflopDiagramViewModel(ConfigPreflopDiagram.I), x => x.SaveIfChanged());
            PostflopDiagram = Add(new ConfigPostflopDiagramViewModel(ConfigPostflopDiagram.I)
            {
                AvailableMinHeightPerCellInHud = CellHeights,
                AvailableMinHeightPerCellInPopup = CellHeights
            }, x => x.SaveIfChanged());
            Replayer = Add(new ConfigReplayerViewModel(ConfigReplayer.I), x => x.SaveIfChanged());
            GameTypes = Add(new ConfigGameTypesViewModel(ConfigGameTypes.I), x => x.SaveIfChanged());
            PlayerAliases = new ConfigPlayerAliasesViewModel();

            // Lists the bundled server's databases in the background; the page fills in when done.
            Databases.Load().ContinueWith(t => LogSessions.Main.LogException("in ConfigViewModel while loading databases", t.Exception),
                System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }

        public ConfigAutoImportViewModel AutoImport { get; }
        public ConfigDatabasesViewModel Databases { get; }
        public ConfigMaintainanceViewModel Maintainance { get; }
        public ConfigRoomsViewModel Rooms { get; }
        public ConfigCurrenciesViewModel Currencies { get; }
        public ConfigLanguagesViewModel Languages { get; }
        public ConfigLogginViewModel Logging { get; }
        public ConfigHudGeneralViewModel HudGeneral { get; }
        public ConfigHudDataViewViewModel HudDataView { get; }
        public ConfigPopupDataViewViewModel PopupDataView { get; }
        public ConfigStatsPopupGeneralViewModel StatsPopupGeneral { get; }
        public ConfigStatsBuildingViewModel StatsBuilding { get; }
        public ConfigDataViewGeneralViewModel DataViewGeneral { get; }
        public ConfigHandViewViewModel HandView { get; }
        public ConfigBetSizingViewModel BetSizing { get; }
        public ConfigBoardGroupsViewModel BoardGroups { get; }
        public ConfigColorMarkersViewModel ColorMarkers { get; }
        public ConfigNotesViewModel Notes { get; }
        public ConfigNotesIconViewModel NotesIcon { get; }
        public ConfigPreflopDiagramViewModel PreflopDiagram { get; }
        public ConfigPostflopDiagramViewModel PostflopDiagram { get; }
        public ConfigReplayerViewModel Replayer { get; }
        public ConfigPlayerAliasesViewModel PlayerAliases { get; }
        public ConfigGameTypesViewModel GameTypes { get; }

        public ICommand SaveCommand => new RelayCommand(() => Save());

        /// <summary>
        /// Saves every changed page and the player aliases; returns whether any page was saved.
        /// </summary>
        public bool Save()
        {
            LogSessions.UserActions.LogMessage("Settings: Save");
            var anySaved = false;
            foreach (var saveIfChanged in _saveIfChanged)
                anySaved |= saveIfChanged();
            PlayerAliases.Save();
            return anySaved;
        }

        private T Add<T>(T page, Func<T, bool> saveIfChanged)
        {
            _saveIfChanged.Add(() => saveIfChanged(page));
            return page;
        }
    }
}
