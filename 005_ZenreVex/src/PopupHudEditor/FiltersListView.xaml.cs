using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor {
	/// <inheritdoc />
	/// <summary>
	///     Interaction logic for FiltersListView.xaml
	/// </summary>
	public partial class FiltersListView : UserControl {
		/// <summary>
		/// InitializeComponent loads the matching XAML, so no named element exists until it has
		/// run.
		/// </summary>
		public FiltersListView() {
			InitializeComponent();
		}
	}
}
