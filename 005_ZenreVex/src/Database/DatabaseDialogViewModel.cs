/*
 * Backs a dialog where the user picks a database on a server, or names a new one, and then
 * confirms or cancels. The constructor wraps the given connection in a ServerConnectionViewModel
 * and hooks RetrieveDatabases to its Connected event, so each connection reloads the list and
 * re-chooses DatabaseName. OkDialog checks the chosen name against the server on background tasks,
 * creates the database through CreateDatabaseAsync when needed, and then raises DialogSuccess;
 * failures go into ErrorMessage and the dialog stays open. CanOkDialog gates the OK command on
 * loading state, connection state and list membership. DialogResult packages the current
 * connection model and name for the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Properties;

namespace ZenreVex.Database
{
    public class DatabaseDialogViewModel : ObservableObject, IDialogViewModel<DatabaseDialogResult>
    {
        public event Action DialogSuccess;

        public event Action DialogCanceled;

        /// <summary>
        /// The database list is loaded each time the server connects; a server that is filled in
        /// already is connected to at once.
        /// </summary>
        public DatabaseDialogViewModel(ServerConnection serverConnection, string initialDatabase, DatabaseTypes databaseType, bool allowDatabaseCreation, bool isStartUpDialog, IDatabaseFilter databaseFilter)
        {
            // _databaseName only holds the preferred name; DatabaseName stays null until
            // RetrieveDatabases picks a value from the loaded list.
            _databaseName = initialDatabase;
            _databaseType = databaseType;
            _allowDatabaseCreation = allowDatabaseCreation;
            _databaseFilter = databaseFilter;
            IsStartUpDialog = isStartUpDialog;
            Databases = new ObservableCollection<string>();

            ServerConnection = new ServerConnectionViewModel(serverConnection ?? new ServerConnection());
            // The handler is attached before the connect attempt below, so a connection made by
            // that attempt reaches RetrieveDatabases.
            ServerConnection.Connected += RetrieveDatabases;

            if (ServerConnection.ConnectCommand.CanExecute(null))
                ServerConnection.ConnectCommand.Execute(null);
        }

        /// <summary>
        /// A new result is built on each read, from the connection model and name as they stand at
        /// that moment.
        /// </summary>
        public DatabaseDialogResult DialogResult => new DatabaseDialogResult
        {
            ServerConnection = ServerConnection.GetModel(),
            DatabaseName = DatabaseName 
        };

        public bool AllowCreateDatabase => _allowDatabaseCreation;
        public bool IsStartUpDialog { get; set; } = false;

        /// <summary>
        /// RelayCommand consults CanOkDialog; the CommandManager.InvalidateRequerySuggested calls
        /// in RetrieveDatabases prompt WPF to re-evaluate it once loading ends.
        /// </summary>
        public ICommand OkCommand => new RelayCommand(OkDialog, CanOkDialog);

        public ICommand CancelCommand => new RelayCommand(CancelDialog);

        public ServerConnectionViewModel ServerConnection
        {
            get { return _serverConnection; }
            set
            {
                _serverConnection = value;
                RaisePropertyChanged(nameof(ServerConnection));
            }
        }

        private string _databaseName;

        private readonly DatabaseTypes _databaseType;
        private readonly bool _allowDatabaseCreation;
        private readonly IDatabaseFilter _databaseFilter;

        /// <summary>
        /// Exceptions from each awaited step are caught here and shown through ErrorMessage. The
        /// name-clash check runs only for a non-blank name; the existence check and creation below
        /// run whenever creation is allowed.
        /// </summary>
        private async void OkDialog()
        {
            // The background lambdas below all use this one model reference rather than reading
            // ServerConnection again.
            var serverConnection = ServerConnection.GetModel();
            if (!string.IsNullOrWhiteSpace(DatabaseName))
            {
                // An existing database counts as a name clash only when creation is allowed and
                // the dialog is for TELVAREL3 and the database is not one of this program's own; in every other
                // case the check passes.
                bool invalidName;
                try
                {
                    invalidName = await System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        if (!_allowDatabaseCreation)
                            return false;

                        if (_databaseType == DatabaseTypes.TELVAREL3)
                        {
                            if (PgDatabaseHelper.DatabaseExists(DatabaseName, serverConnection))
                            {
                                return !DatabaseService.IsCalsaLia3Database(serverConnection, DatabaseName);
                            }
                        }

                        return false;
                    });
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    return;
                }

                if (invalidName)
                {
                    ErrorMessage = $"Database \"{DatabaseName}\" {Properties.Common.AlreadyExists}";
                    return;
                }
            }
            // Example: creation allowed and "sales" absent from the server sets
            // IsCreatingDatabase, creates it, then raises DialogSuccess. If creation throws,
            // ErrorMessage is set and no success is raised. IsCreatingDatabase is reset to false
            // in both cases.
            if (_allowDatabaseCreation)
            {
                bool databaseExist;
                try
                {
                    databaseExist = await System.Threading.Tasks.Task<bool>.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(DatabaseName, serverConnection));
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    return;
                }
                
                if (!databaseExist)
                {
                    IsCreatingDatabase = true;
                    try
                    {
                        await CreateDatabaseAsync();
                        IsCreatingDatabase = true;
                        DialogSuccess();
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.Message;
                    }
                    IsCreatingDatabase = false;
                }
                else
                {
                    DialogSuccess();
                }
            }
            else
            {
                DialogSuccess();
            }
        }

        /// <summary>
        /// Existence is checked again here, so calling this for a name that already exists throws
        /// InvalidOperationException with a localized message and creates nothing. Exceptions reach
        /// the awaiting caller, which in OkDialog shows them as ErrorMessage.
        /// </summary>
        public async Task CreateDatabaseAsync()
        {
            var serverConnection = ServerConnection.GetModel();
            var exist = await System.Threading.Tasks.Task<bool>.Factory.StartNew(() =>
                            PgDatabaseHelper.DatabaseExists(DatabaseName, serverConnection));

            if (exist)
            {
                throw new InvalidOperationException($"{Properties.Common.Database} \"{DatabaseName}\" {Properties.Common.AlreadyExists}");
            }

            await System.Threading.Tasks.Task.Factory.StartNew(() => DatabaseService.CreateDatabase(serverConnection, DatabaseName));
        }

        /// <summary>
        /// Runs on every Connected event. It rebuilds Databases and then chooses DatabaseName from
        /// the preferred name or the list.
        /// </summary>
        private async void RetrieveDatabases()
        {
            IsLoadingDatabases = true;
            var serverConnection = ServerConnection.GetModel();
            List<string> allDatabases;
            List<string> databases;
            try
            {
                allDatabases = await System.Threading.Tasks.Task<List<string>>.Factory.StartNew(() =>
                {
                    var dbs = PgDatabaseHelper.GetAllDatabases(serverConnection).ToList();

                    return dbs;
                });

                // A name is kept only if DatabaseTypesHelper finds it matches _databaseType and,
                // when a filter is given, the filter accepts it; a null filter keeps every type
                // match. These per-database checks run on a background task.
                databases = await System.Threading.Tasks.Task<List<string>>.Factory.StartNew(() =>
                {
                    return allDatabases.Where(x => DatabaseTypesHelper.VerifyAnyOfType(serverConnection, x, _databaseType) &&
                                                   (_databaseFilter == null || _databaseFilter.HitsFilter(serverConnection, x))).ToList();
                });
            }
            catch (Exception ex)
            {
                // On failure Databases keeps its previous contents, and the loading flag is
                // cleared and commands are re-queried so OK reflects the state.
                ErrorMessage = ex.Message;
                IsLoadingDatabases = false;
                CommandManager.InvalidateRequerySuggested();
                return;
            }

            Databases = databases.ToObservableCollection();

            // If the preferred name exists on the server but was filtered out, the absolute value
            // of IdHelper.GenerateUniqueId is appended. For example, "sales" on the server but not
            // in the list becomes "sales" followed by digits, so it no longer names that database.
            if (allDatabases.Contains(_databaseName) && !Databases.Contains(_databaseName))
            {
                _databaseName += Math.Abs(IdHelper.GenerateUniqueId());
            }
            
            // With creation allowed, a preferred name that is not in the list is inserted at the
            // top so it can be selected as a new database.
            if (_allowDatabaseCreation && _databaseName != null && !Databases.Contains(_databaseName))
            {
                Databases.Insert(0, _databaseName);
            }

            // Without a usable preferred name, the first entry is chosen; an empty list gives
            // null, which keeps OK disabled.
            if (_databaseName != null && Databases.Contains(_databaseName))
            {
                DatabaseName = _databaseName;
            }
            else
            {
                DatabaseName = Databases.FirstOrDefault();
            }
            IsLoadingDatabases = false;
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanOkDialog()
        {
            // OK needs loading finished, a non-blank name and a live connection. When creation is
            // not allowed, the name must also be one of the listed databases.
            if (!IsLoadingDatabases && !string.IsNullOrWhiteSpace(DatabaseName))
            {
                if (ServerConnection.IsConnected)
                {
                    return _allowDatabaseCreation ? true : Databases.Contains(DatabaseName);
                }
            }

            return false;
        }

        private void CancelDialog()
        {
            DialogCanceled();
        }

        private ServerConnectionViewModel _serverConnection;
        public ObservableCollection<string> Databases
        {
            get => _databases;
            set
            {
                _databases = value;
                RaisePropertyChanged(nameof(Databases));
            }
        }

        private ObservableCollection<string> _databases;

        private string _selectedDatabaseName;
        /// <summary>
        /// This holds the selected or typed name that OK, CanOkDialog and DialogResult use, as
        /// opposed to the preferred name in _databaseName.
        /// </summary>
        public string DatabaseName
        {
            get => _selectedDatabaseName;
            set
            {
                _selectedDatabaseName = value; 
                RaisePropertyChanged(nameof(DatabaseName));
            }
        }

        private bool _isDatabasesLoaded;
        public bool IsDatabasesLoaded
        {
            get => _isDatabasesLoaded;
            set
            {
                _isDatabasesLoaded = value; 
                RaisePropertyChanged(nameof(IsDatabasesLoaded));
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value; 
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        private bool _isCreatingDatabase;
        public bool IsCreatingDatabase
        {
            get => _isCreatingDatabase;
            set
            {
                _isCreatingDatabase = value; 
                RaisePropertyChanged(nameof(IsCreatingDatabase));
            }
        }

        /// <summary>
        /// RetrieveDatabases sets this to true on entry and clears it on both its success and
        /// failure exits; CanOkDialog refuses OK while it is set.
        /// </summary>
        private bool _isLoadingDatabases;
        public bool IsLoadingDatabases
        {
            get => _isLoadingDatabases;
            set
            {
                _isLoadingDatabases = value; 
                RaisePropertyChanged(nameof(IsLoadingDatabases));
            }
        }
    }
}
