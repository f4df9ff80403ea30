using System.Windows;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Win rate cell that adds a fixed tooltip to the base text view.
	/// </summary>
	public class CashWinRateViewLogical : TextCellContentViewLogical
	{
		private const double ABS_LIMIT = 10;

		public string PositiveColor;
		public string NegativeColor;

		public override FrameworkElement GetRootView()
		{
			FrameworkElement frameworkElement = base.GetRootView();
			// The tooltip gives the unit, big blinds per 100 hands.
			frameworkElement.ToolTip = "Cash Win Rate (bb/100)";
			return frameworkElement;
		}
	}
}
