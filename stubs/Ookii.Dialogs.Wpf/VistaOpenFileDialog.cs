// Stand-in for the Ookii.Dialogs.Wpf open-file dialog: shows the WPF (Microsoft.Win32) open-file dialog of .NET Framework.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
	public class VistaOpenFileDialog
	{
		private readonly OpenFileDialog _dialog = new OpenFileDialog();

		/// <summary>
		/// Pairs of description and patterns, e.g. "Images|*.png;*.jpg"; null or empty shows every file.
		/// </summary>
		public string Filter
		{
			get { return _dialog.Filter; }
			set { _dialog.Filter = value; }
		}

		public bool Multiselect
		{
			get { return _dialog.Multiselect; }
			set { _dialog.Multiselect = value; }
		}

		/// <summary>
		/// The first chosen file, or an empty string when none was chosen.
		/// </summary>
		public string FileName
		{
			get { return _dialog.FileName; }
		}

		/// <summary>
		/// Every chosen file; empty when none was chosen.
		/// </summary>
		public string[] FileNames
		{
			get { return _dialog.FileNames; }
		}

		/// <summary>
		/// Shows the dialog over the active window. True when files were chosen, false when cancelled.
		/// </summary>
		public bool? ShowDialog()
		{
			return _dialog.ShowDialog();
		}
	}
}
