using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.NewsFeed
{
	/// <summary>
	/// Interaction logic for NewsFeedPanel.xaml
	/// </summary>
	public partial class NewsFeedPanel : UserControl
	{
		public NewsFeedPanel()
		{
			InitializeComponent();
		}
	}
}
