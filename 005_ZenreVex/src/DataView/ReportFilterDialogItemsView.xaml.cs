using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Логика взаимодействия для ReportFilterDialogItemsView.xaml
	/// </summary>
	public partial class ReportFilterDialogItemsView : UserControl
	{
		public ReportFilterDialogItemsView()
		{
			InitializeComponent();
		}
	}
}
