using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor {
	/// <summary>
	///     Interaction logic for PositionsDialogView.xaml
	/// </summary>
	public partial class PositionsDialogView : UserControl {
		/// <summary>
		/// InitializeComponent loads the matching XAML, so no named element exists until it has
		/// run.
		/// </summary>
		public PositionsDialogView() {
			InitializeComponent();
		}
	}
}
