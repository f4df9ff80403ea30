/*
 * Backs the database settings page by copying the saved ConfigDbServer singleton into bindable
 * properties, listing the bundled server's databases, and exposing commands that create, drop,
 * activate or switch databases. Load fills the list: GetDatabasesAsync runs GetDatabases on a
 * background task, then the entry matching the configured bundled database name is selected.
 * Changes of active database, custom server or cluster folder are not applied in place. A cloned
 * config is serialized and handed to SwitchDatabase.exe, and then this application shuts down.
 * Turning the custom-server flag off after construction tries to start the bundled server and
 * reload the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;
using Gurock.SmartInspect;

namespace ZenreVex.Config
{
    public class ConfigDatabasesViewModel : ObservableObject
    {
        /// <summary>
        /// True only while the constructor copies saved settings, so the IsCustomPgServer setter
        /// does not start the server during that copy.
        /// </summary>
        private bool isInit;
        private DatabaseViewModel selectedDatabase;
        private bool isCustomPgServer;
        private string customServerDatabaseName;
        private string databaseClusterPath;
        private ObservableCollection<DatabaseViewModel> databases;
        private RelayCommand<DatabaseViewModel> removeDatabaseCommand;
        private RelayCommand<DatabaseViewModel> activateDatabaseCommand;
        private ICommand createDatabaseCommand;
        private ICommand connectToCustomServerCommand;
        private ICommand openPgAdminCommand;
        private ICommand changeDatabaseClusterCommand;
        private ICommand openDatabaseClusterFolderCommand;

        /// <summary>
        /// Shows the saved database settings; call Load to list the bundled server's databases.
        /// </summary>
        public ConfigDatabasesViewModel()
        {
            isInit = true;
            IsCustomPgServer = ConfigDbServer.I.IsUsingCustomServer;
            CustomServerDatabaseName = ConfigDbServer.I.CustomServerDatabaseName;
            DatabaseClusterPath = ConfigDbServer.I.DataDirectory;
            isInit = false;

            RemoveDatabaseCommand = new RelayCommand<DatabaseViewModel>(RemoveDatabaseExecute);
            ActivateDatabaseCommand = new RelayCommand<DatabaseViewModel>(ActivateDatabaseExecute);
            // The predicate returns true, enabling the command, only when no listed entry is in
            // edit mode, so at most one unsaved new entry exists at a time. With Databases still
            // null it also returns true, and CreateDatabaseExecute then does nothing.
            CreateDatabaseCommand = new RelayCommand(CreateDatabaseExecute, DatabaseChoosenIsNotValid);
            ConnectToCustomServerCommand = new RelayCommand(ConnectToCustomServerExecute);
            OpenPgAdminCommand = new RelayCommand(OpenPgAdminExecute);
            ChangeDatabaseClusterCommand = new RelayCommand(ChangeDatabaseClusterExecute);
            OpenDatabaseClusterFolderCommand = new RelayCommand(OpenDatabaseClusterFolderExecute);
        }

        public DatabaseViewModel SelectedDatabase
        {
            get => selectedDatabase;
            set
            {
                selectedDatabase = value;
                RaisePropertyChanged(nameof(SelectedDatabase));
            }
        }

        public bool IsCustomPgServer
        {
            get => isCustomPgServer;
            set
            {
                // Writes only on an actual change, so rebinding the same value neither raises
                // PropertyChanged nor starts the server.
                if (isCustomPgServer != value)
                {
                    isCustomPgServer = value;

                    RaisePropertyChanged(nameof(IsCustomPgServer));

                    // Only switching from true to false after construction calls StartServerAsync.
                    // That method is async void, so this setter returns before the server start or
                    // reload finishes.
                    if (!isInit && !value)
                        StartServerAsync();
                }
            }
        }

        public string CustomServerDatabaseName
        {
            get => customServerDatabaseName;
            set
            {
                customServerDatabaseName = value;
                RaisePropertyChanged(nameof(CustomServerDatabaseName));
            }
        }

        public string DatabaseClusterPath
        {
            get => databaseClusterPath;
            set
            {
                databaseClusterPath = value;
                RaisePropertyChanged(nameof(DatabaseClusterPath));
            }
        }

        public ObservableCollection<DatabaseViewModel> Databases
        {
            get => databases;
            set
            {
                databases = value;
                RaisePropertyChanged(nameof(Databases));
            }
        }

        public RelayCommand<DatabaseViewModel> RemoveDatabaseCommand
        {
            get => removeDatabaseCommand;
            set => removeDatabaseCommand = value;
        }

        public RelayCommand<DatabaseViewModel> ActivateDatabaseCommand
        {
            get => activateDatabaseCommand;
            set => activateDatabaseCommand = value;
        }
        public ICommand CreateDatabaseCommand
        {
            get => createDatabaseCommand;
            set => createDatabaseCommand = value;
        }

        public ICommand ConnectToCustomServerCommand
        {
            get => connectToCustomServerCommand;
            set => connectToCustomServerCommand = value;
        }

        public ICommand OpenPgAdminCommand
        {
            get => openPgAdminCommand;
            set => openPgAdminCommand = value;
        }

        public ICommand ChangeDatabaseClusterCommand
        {
            get => changeDatabaseClusterCommand;
            set => changeDatabaseClusterCommand = value;
        }

        public ICommand OpenDatabaseClusterFolderCommand
        {
            get => openDatabaseClusterFolderCommand;
            set => openDatabaseClusterFolderCommand = value;
        }

        /// <summary>
        /// Leaves Databases untouched, possibly still null, when the custom-server flag is set or
        /// no bundled server is active for the configured data directory.
        /// </summary>
        public async Task Load()
        {
            if (IsCustomPgServer)
                return;

            if (!await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database))
                return;

            // Assigning a new collection replaces the whole list and raises PropertyChanged once,
            // rather than once per added item.
            Databases = (await GetDatabasesAsync()).ToObservableCollection();
            // Null when no listed database has the configured bundled name.
            SelectedDatabase = Databases.FirstOrDefault(x => x.Name == ConfigDbServer.I.BundledServerDatabaseName);
        }

        /// <summary>
        /// Task.Factory.StartNew runs the listing and every size query off the calling thread.
        /// </summary>
        public async Task<List<DatabaseViewModel>> GetDatabasesAsync()
        {
            return await Task<List<DatabaseViewModel>>.Factory.StartNew(GetDatabasesList);
        }

        /// <summary>
        /// Lazy: nothing is queried until enumerated, and each enumeration lists the databases and
        /// queries every size again. A failed size lookup is logged and leaves the size null
        /// instead of dropping that database from the list.
        /// </summary>
        public IEnumerable<DatabaseViewModel> GetDatabases()
        {
            return PgDatabaseHelper.GetAllDatabases(ConfigDbServer.I.BundledServerConnection).Select(database =>
                {
                    string dbSize = null;
                    try
                    {
                        dbSize = PgDatabaseHelper.GetDatabaseSizeString(ConfigDbServer.I.BundledServerConnection, database);
                    }
                    catch (Exception ex)
                    {
                        LogSessions.Database.LogException($"in {nameof(GetDatabases)} while getting database size of {database}", ex);
                    }
                    return new DatabaseViewModel(database, dbSize);
                });
        }

        public void OpenPgAdminExecute()
        {
            // Launches pgadmin.exe from the bundled server's binary directory.
            Process.Start(Path.Combine(PgBundledServerHelper.PgsqlBinDirectory, "pgadmin.exe"));
        }

        public void ConnectToCustomServerExecute()
        {
            // Prefills the dialog with the current custom connection and name, falling back to
            // "CalsaLia3" when no name is saved. A null result leaves everything unchanged.
            DatabaseDialogResult dialogResult = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigDbServer.I.CustomServerConnection, DatabaseTypes.TELVAREL3, ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3");
            if (dialogResult != null)
            {
                // Restarts only when not yet on the custom server, or when the database name, host
                // or port differs. For example, an unchanged name, host and port while already on
                // the custom server does nothing, even if other connection fields changed.
                if (!ConfigDbServer.I.IsUsingCustomServer || dialogResult.DatabaseName != ConfigDbServer.I.CustomServerDatabaseName || dialogResult.ServerConnection.Host != ConfigDbServer.I.CustomServerConnection.Host || dialogResult.ServerConnection.Port != ConfigDbServer.I.CustomServerConnection.Port)
                {
                    // Works on a clone so the running config stays unchanged, and the clone is
                    // what SwitchDatabase.exe receives.
                    ConfigDbServer newDbConfig = ConfigDbServer.I.CloneByProto();
                    newDbConfig.IsUsingCustomServer = true;
                    newDbConfig.CustomServerConnection = dialogResult.ServerConnection;
                    newDbConfig.CustomServerDatabaseName = dialogResult.DatabaseName;

                    RestartAppWithDbSwitch(newDbConfig);
                }
            }
        }

        public void CreateDatabaseExecute()
        {
            // Before Load has filled the list there is nothing to add to.
            if (Databases == null)
                return;

            // The entry is only added to the list in edit mode, and nothing here creates it on the
            // server.
            DatabaseViewModel newDatabase = new DatabaseViewModel("new database") { IsInEditMode = true };
            SelectedDatabase = newDatabase;
            Databases.Add(newDatabase);
        }

        public void ActivateDatabaseExecute(DatabaseViewModel database)
        {
            if (database != null)
            {
                // Any entry, even the one already active, triggers a restart on the bundled server
                // with that database name.
                ConfigDbServer newDbConfig = ConfigDbServer.I.CloneByProto();
                newDbConfig.IsUsingCustomServer = false;
                newDbConfig.BundledServerDatabaseName = database.Name;

                RestartAppWithDbSwitch(newDbConfig);
            }
        }

        public void RemoveDatabaseExecute(DatabaseViewModel database)
        {
            if (database == null)
            {
                return;
            }

            // Only an explicit Yes proceeds, and No and Cancel both abort.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog($"{Properties.Config.AreYouSureRemoveDatabase} \"{database.Name}\"?") != MessageBoxResult.Yes)
                return;

            try
            {
                // The drop runs first, so if it throws, the list is left unchanged and the
                // exception message is shown in a message box.
                PgDatabaseHelper.DropDatabase(ConfigDbServer.I.BundledServerConnection, database.Name);

                Databases?.Remove(database);

                // Selection moves to the first remaining entry, or null once the list is empty.
                SelectedDatabase = Databases.FirstOrDefault();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public void ChangeDatabaseClusterExecute()
        {
            // A null path or the current data directory leaves everything as it is.
            string path = Workflow.Get<IFileDialogs>().ChooseDirectory();
            if (path != null && path != ConfigDbServer.I.DataDirectory)
            {
                // A folder that is not already a cluster gets the subfolder h2ndb appended, so
                // D:\Data becomes D:\Data\h2ndb.
                if (!PgBundledServerHelper.IsDatabaseCluster(path))
                    path += "\\h2ndb";

                ConfigDbServer newDbConfig = ConfigDbServer.I.CloneByProto();
                // Only the custom data directory changes, and server choice and database names
                // carry over from the clone.
                newDbConfig.CustomDataDirectory = path;

                RestartAppWithDbSwitch(newDbConfig);
            }
        }

        public void OpenDatabaseClusterFolderExecute()
        {
            // Opens the current data directory through the shell.
            Process.Start(ConfigDbServer.I.DataDirectory);
        }

        private void RestartAppWithDbSwitch(ConfigDbServer newDbConfig)
        {
            // The whole new config is serialized into the single argument, and this process shuts
            // down right after the launch without waiting for it.
            Process.Start("SwitchDatabase.exe", ProtoHelper.SerializeToString(newDbConfig));
            ApplicationHelper.ShutDown();
        }

        private async void StartServerAsync()
        {
            // Branches on the saved config, not on the IsCustomPgServer property. So the bundled
            // server is started, if not already active, and the list reloaded only while the saved
            // config still names the custom server.
            if (ConfigDbServer.I.IsUsingCustomServer)
            {
                if (!await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database))
                    await PgBundledServerHelper.StartServerAsync(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port, DatabaseLogFilesHelper.GetLogFileName());

                // Called from the setter, IsCustomPgServer is false by now, so Load goes on to
                // list databases once the server is active.
                await Load();
            }
        }

        private bool DatabaseChoosenIsNotValid()
        {
            return Databases?.Any(x => x.IsInEditMode) != true;
        }

        private List<DatabaseViewModel> GetDatabasesList()
        {
            // Materializes the lazy query so the size lookups all run on the background task
            // rather than whenever the list is enumerated later.
            return GetDatabases().ToList();
        }
    }
}
