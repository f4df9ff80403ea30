namespace CalsaLia
{
	using System.Windows;
	using System.Windows.Controls;
	using Common;
	using ZenreVex.Common;
	using ZenreVex.GUI.MainWindowModule;

	/// <summary>
	/// Interaction logic for SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen : Window
	{
		/// <summary>
		/// Quits the whole application, not just the splash window.
		/// </summary>
		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			ApplicationHelper.ShutDown();
		}

		private void SplashScreen_OnLoaded(object sender, RoutedEventArgs e)
		{
            this.InitM();
        }
	}
}
