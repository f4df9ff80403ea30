using System.Windows;
using ObteTia;

namespace ZenreVex.Database
{
	/// <summary>
	/// DatabaseDialogWindow.xaml
	/// </summary>
	public partial class DatabaseDialogWindow : MaterialWindow
	{
		public DatabaseDialogWindow()
		{
			InitializeComponent();
		}
	}
}
