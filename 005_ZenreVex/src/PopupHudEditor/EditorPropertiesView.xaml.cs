using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor {
	/// <summary>
	///     Interaction logic for EditorPropertiesView.xaml
	/// </summary>
	public partial class EditorPropertiesView : UserControl {
		/// <summary>
		/// InitializeComponent loads the matching XAML, so no named element exists until it has
		/// run.
		/// </summary>
		public EditorPropertiesView() {
			InitializeComponent();
		}
	}
}
