using System.Windows.Controls;

namespace ZenreVex.Common
{
	/// <summary>
	/// Interaction logic for ThemeSwitcherView.xaml
	/// </summary>
	public partial class ThemeSwitcherView : UserControl
	{
		public ThemeSwitcherView()
		{
			InitializeComponent();
		}
	}
}
