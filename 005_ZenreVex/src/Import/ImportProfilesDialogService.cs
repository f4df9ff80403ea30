/*
 * Shows the import-profiles configuration dialog only when the game-type config asks for it. The
 * method returns true when no dialog is needed or when the user confirms with OK. It returns false
 * on cancel or close, without saving and without clearing the request.
 */
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ObteTia;

namespace ZenreVex.Import
{
	public class ImportProfilesDialogService
	{
		public static bool ShowDialogIfRequired()
		{
			ConfigGameTypesViewModel viewModel;

			if (!ConfigGameTypes.I.RequiresProfilesDialog)
				return true;

			var dialogWindow = new DialogWindow();

			dialogWindow.ShowOk = true;
			dialogWindow.ShowCancel = true;

			dialogWindow.Message = Properties.MainWindow.ImportProfilesDialogMsg;
			dialogWindow.Owner = Application.Current.MainWindow;

			viewModel = new ConfigGameTypesViewModel(ConfigGameTypes.I, true);

			dialogWindow.Content =  (new ImportProfilesConfigView {DataContext = viewModel}).PackedIntoScrollViewer(true);

			var workingArea = WorkingAreaProvider.GetMonitorAreaUnderMouse();
			// Limits the dialog to two-thirds of the monitor under the mouse, so a 1080-pixel-high
			// area gives 712.8.
			dialogWindow.MaxHeight = workingArea.Height * 0.66;

			var dialogResult = dialogWindow.ShowDialog();

			if (dialogResult.HasValue && dialogResult.Value)
			{
				viewModel.SaveIfChanged();
			}
			else
			{
				return false;
			}

			// The request is cleared only after OK, so a cancelled dialog appears again on the
			// next call.
			ConfigGameTypes.I.UpdateRequiresPopupDialog(false);

			return true;
		}
	}
}
