/*
 * Lets the user pick a different database. When the connection target changes, it starts a
 * separate SwitchDatabase.exe process with the new connection details and then shuts this
 * application down. The command is disabled while a manual import is running.
 */
using System.Diagnostics;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;

namespace ZenreVex.Config
{
    public class ConfigDatabaseViewModel : ObservableObject
    {
        private string databaseName;
        private ImportStateProvider importStateProvider;
        
        public string DatabaseName
        {
            get => databaseName;
            set
            {
                databaseName = value;
                RaisePropertyChanged(nameof(DatabaseName));
            }
        }
        
        public ICommand ChangeDatabaseCommand => new RelayCommand(() =>
        {
            DatabaseDialogResult dialogResult = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigDatabaseConnection.I.ServerConnection, DatabaseTypes.TELVAREL3, this.DatabaseName);

            if (dialogResult == null)
            {
                return;
            }
            // Only a new database name, host or port starts the switch; a changed user or password
            // on its own leaves the current connection as it is.
            if (dialogResult.DatabaseName != this.DatabaseName ||
                dialogResult.ServerConnection.Host != ConfigDatabaseConnection.I.ServerConnection.Host ||
                dialogResult.ServerConnection.Port != ConfigDatabaseConnection.I.ServerConnection.Port)
            {
                Process.Start("SwitchDatabase.exe",
                    $"{QuoteArgument(dialogResult.ServerConnection.Host)} {QuoteArgument(dialogResult.ServerConnection.Port)} {QuoteArgument(dialogResult.ServerConnection.User)} {QuoteArgument(dialogResult.ServerConnection.Password)} {QuoteArgument(dialogResult.DatabaseName)}");
                
                ApplicationHelper.ShutDown();
            }
        }, () => !importStateProvider.IsManualImportRunning);

        /// <summary>
        /// Wraps a value in double quotes as one Windows command-line argument. Backslashes in
        /// front of a quote are doubled and the quote is escaped, and trailing backslashes are
        /// doubled so they don't escape the closing quote. For example, C:\dir\ becomes "C:\dir\\",
        /// and null becomes "".
        /// </summary>
        private static string QuoteArgument(object value)
        {
            var text = value?.ToString() ?? string.Empty;
            text = Regex.Replace(text, "(\\\\*)\"", "$1$1\\\"");
            text = Regex.Replace(text, "(\\\\+)$", "$1$1");
            return "\"" + text + "\"";
        }
    }
}
