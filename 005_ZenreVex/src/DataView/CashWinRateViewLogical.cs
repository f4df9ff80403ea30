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

		/// <summary>
		/// The player's cash win rate in bb/100, coloured positive or negative; a win rate beyond
		/// ABS_LIMIT either way is shown faded, as it comes from too few hands to trust.
		/// </summary>
		public CashWinRateViewLogical(CashWinRateCellContent content, StatisticsViewData data, StatisticsViewContext context)
			: base(content, data, context)
		{
			PositiveColor = content.PositiveColor;
			NegativeColor = content.NegativeColor;

			var cashWinData = data.Psd?.WinnningsSummary?.CashWinData;
			if (cashWinData == null || cashWinData.HandsCount == 0)
			{
				Text = "--";
				return;
			}

			var winRate = cashWinData.WinRate;
			Text = winRate.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
			var color = winRate >= 0 ? PositiveColor : NegativeColor;
			if (color != null)
				FontOptions.Foreground = color;
			if (System.Math.Abs(winRate) > ABS_LIMIT)
				Opacity = 0.6;
		}

		public override FrameworkElement GetRootView()
		{
			FrameworkElement frameworkElement = base.GetRootView();
			// The tooltip gives the unit, big blinds per 100 hands.
			frameworkElement.ToolTip = "Cash Win Rate (bb/100)";
			return frameworkElement;
		}
	}
}
