/*
 * Shows the modal database selection dialog and returns the view model's result when the user
 * confirms, or null otherwise.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Database
{
	public class DatabaseDialogServiceService : IDatabaseDialogService
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase, bool isStartupDialog, bool allowCreateDatabse, IDatabaseFilter iDatabaseFilter = null)
		{
			DatabaseDialogWindow databaseDialogWindow = new DatabaseDialogWindow();
			DatabaseDialogViewModel databaseDialogViewModel = new DatabaseDialogViewModel(initialServerConnection, initialDatabase, allowedDatabaseTypes, allowCreateDatabse, isStartupDialog, iDatabaseFilter);
			databaseDialogWindow.DataContext = databaseDialogViewModel;
			// The startup dialog is centered on the screen; other dialogs are placed by
			// WindowPositionHelper relative to the mouse.
			if (isStartupDialog)
			{
				databaseDialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			}
			else
			{
				WindowPositionHelper.SetToOpenNearMouseToFitMonitor(databaseDialogWindow, 0.0, 0.0);
			}
			// The view model signals success or cancel through events. Each handler records the
			// result on the window and closes it, which ends the blocking ShowDialog call below.
			databaseDialogViewModel.DialogSuccess += delegate
			{
				ZenreVex.PopupHudEditor.DialogService.SetDialogResult(databaseDialogWindow, true);
				databaseDialogWindow.Close();
			};
			databaseDialogViewModel.DialogCanceled += delegate
			{
				ZenreVex.PopupHudEditor.DialogService.SetDialogResult(databaseDialogWindow, false);
				databaseDialogWindow.Close();
			};
			databaseDialogWindow.ShowDialog();
			// Only a recorded true returns the view model's DialogResult; cancel or any other
			// outcome gives null.
			return ZenreVex.PopupHudEditor.DialogService.GetDialogResult(databaseDialogWindow) == true ? databaseDialogViewModel.DialogResult : null;
		}
	}
}
