using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor {
	/// <summary>
	///     Interaction logic for PositionsDialogViewMini.xaml
	/// </summary>
	public partial class PositionsDialogViewMini : UserControl {
		/// <summary>
		/// InitializeComponent loads the matching XAML, so no named element exists until it has
		/// run.
		/// </summary>
		public PositionsDialogViewMini() {
			InitializeComponent();
		}
	}
}
