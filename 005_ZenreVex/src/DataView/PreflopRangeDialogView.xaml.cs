using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The 13x13 grid of starting hand classes of a PreflopRangeDialogViewModel.
	/// </summary>
	public partial class PreflopRangeDialogView : UserControl
	{
		public PreflopRangeDialogView()
		{
			InitializeComponent();
		}
	}
}
