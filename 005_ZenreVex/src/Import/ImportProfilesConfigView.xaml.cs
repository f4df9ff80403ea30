using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Import
{
	/// <summary>
	/// Interaction logic for ImportProfilesConfigView.xaml
	/// </summary>
	public partial class ImportProfilesConfigView : UserControl
	{
		public ImportProfilesConfigView()
		{
			InitializeComponent();
		}
	}
}
