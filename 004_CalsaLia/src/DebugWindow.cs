/*
 * WPF window that keeps the MainWindow passed to its constructor, stored after the XAML-defined
 * components are created.
 */
namespace CalsaLia
{
	using System.Windows;
	using System.Windows.Controls;

	public partial class DebugWindow : Window
	{
		private readonly MainWindow _mainWindow;

		public DebugWindow(MainWindow mainWindow)
		{
			InitializeComponent();
			_mainWindow = mainWindow;
		}

		private void Button1_Click(object sender, RoutedEventArgs e)
		{
		}

		private void Button2_Click(object sender, RoutedEventArgs e)
		{
		}
	}
}
