/*
 * Code-behind for a view whose button toggles the add-filter popup: each click flips IsOpen, so a
 * second click closes it.
 */
using System.Windows;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Логика взаимодействия для ReportFilterDialogAddButtonView.xaml
	/// </summary>
	public partial class ReportFilterDialogAddButtonView
	{
		public ReportFilterDialogAddButtonView()
		{
			InitializeComponent();
		}

		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			AddFilterPopup.IsOpen = !AddFilterPopup.IsOpen;
		}
	}
}
