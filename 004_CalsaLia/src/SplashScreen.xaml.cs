namespace CalsaLia
{
	using System.Windows;
	using System.Windows.Controls;
	using Common;
	using ZenreVex.Common;

	/// <summary>
	/// Interaction logic for SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen : Window
	{
		public SplashScreen()
		{
			InitializeComponent();
		}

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

		/// <summary>
		/// The window is shown now: the model's IsVisible, which the window's visibility follows
		/// (HideWindowHelper), starts from that.
		/// </summary>
		private void InitM()
		{
			((SplashScreenViewModel)DataContext).IsVisible = true;
		}
	}
}
