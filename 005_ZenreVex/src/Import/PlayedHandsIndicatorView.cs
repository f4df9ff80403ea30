using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Import
{
	/// <summary>
	/// Interaction logic for PlayedHandsIndicatorView.xaml
	/// </summary>
	public partial class PlayedHandsIndicatorView : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML markup; the view holds no logic of its own.
		/// </summary>
		public PlayedHandsIndicatorView()
		{
			InitializeComponent();
		}
	}
}
