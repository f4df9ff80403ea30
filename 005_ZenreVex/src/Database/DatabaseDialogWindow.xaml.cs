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
			// A PasswordBox can't be bound: the stored password is put in when the view model
			// arrives, and each edit is passed back in PasswordBox_OnPasswordChanged.
			DataContextChanged += (s, e) => PasswordBox.Password = (e.NewValue as DatabaseDialogViewModel)?.ServerConnection.Password ?? string.Empty;
		}

		private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			if (DataContext is DatabaseDialogViewModel vm)
			{
				vm.ServerConnection.Password = PasswordBox.Password;
			}
		}
	}
}
