using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Properties;

namespace ZenreVex.Common
{
	/// <summary>
	/// Interaction logic for StatisticalExpressionView.xaml
	/// </summary>
	public partial class StatisticalExpressionView : UserControl
	{
		#region Constructors

		#endregion
	}
}
