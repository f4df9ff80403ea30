using System.Windows.Controls;

namespace ZenreVex.Config
{
	public partial class ConfigAutoImportView : UserControl
	{
	}
}
