// Stand-in for the Ookii.Dialogs.Wpf folder browser: shows the Windows Forms folder browser dialog of .NET Framework.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
	public class VistaFolderBrowserDialog
	{
		/// <summary>
		/// The folder selected when the dialog opens, and the chosen folder after it was confirmed.
		/// </summary>
		public string SelectedPath { get; set; } = string.Empty;

		/// <summary>
		/// Shows the dialog over the active window. True when a folder was chosen, false when
		/// cancelled; SelectedPath changes only in the first case.
		/// </summary>
		public bool? ShowDialog()
		{
			using (var dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = SelectedPath;
				if (dialog.ShowDialog() != DialogResult.OK)
					return false;

				SelectedPath = dialog.SelectedPath;
				return true;
			}
		}

		/// <summary>
		/// Back to the defaults: no folder selected.
		/// </summary>
		public void Reset()
		{
			SelectedPath = string.Empty;
		}
	}
}
