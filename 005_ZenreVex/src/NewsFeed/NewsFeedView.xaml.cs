namespace ZenreVex.NewsFeed
{
	/// <summary>
	/// Interaction logic for NewsFeedView.xaml
	/// </summary>
	public partial class NewsFeedView
	{
		public NewsFeedView()
		{
			// Builds the controls declared in the XAML. This must run before they are used.
			InitializeComponent();
		}
	}
}
