/*
 * Draws a postflop diagram as bottom-aligned bars from the cells of a logical model, and maps a
 * point back to the cell under it. OnRender scales each cell's relative x, width and height to the
 * current render size. It paints each bar and centres a count label only when the label fits. It
 * can then overlay the weak-hands percentage at the left edge. Hit testing compares only the
 * horizontal position against ActualWidth.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Common.Controls.AttachedEvents;

namespace ZenreVex.DataView
{
	public class PostflopDiagramViewRendered: Border, IDrawnElementsHitTester
	{
		private readonly PostflopDiagramViewLogical logic;

		private readonly BrushCache brushCache;

		public PostflopDiagramViewRendered(PostflopDiagramViewLogical logic, BrushCache brushCache)
		{
			this.logic = logic;
			this.brushCache = brushCache;
			Background = System.Windows.Media.Brushes.Transparent;
		}

		protected override void OnRender(DrawingContext dc)
		{
			FormattedText formattedText;

			foreach(var cellData in logic.Cells)
			{
				// Casting to int drops the fraction, and the extra pixel lets each bar reach into
				// the next one. For example, width 300 at 0.1 gives 31.
				int width = (int)(RenderSize.Width * cellData.RelativeWidth) + 1;
				double height = RenderSize.Height * cellData.RelativeHeight;

				int startHorizontalPoint = (int)(RenderSize.Width * cellData.RelativeStartPointX);
				// Bars grow up from the bottom edge: with height 200 and relative height 0.4, the
				// bar spans 120 to 200.
				double startVerticalPoint = RenderSize.Height * (1 - cellData.RelativeHeight);

				dc.DrawRectangle(brushCache.GetBrush(cellData.Background), null, new Rect(startHorizontalPoint, startVerticalPoint, width, height));

				if (!cellData.ShowHandsCount && !cellData.ShowPercents) //don't need to show hand counts
					continue;

				// When only percents are enabled, the Percents value is drawn in place of the hand
				// count.
				int handsCount = cellData.ShowHandsCount ? cellData.HandsCount : cellData.Percents;

				formattedText = GetFormattedText(handsCount.ToString(CultureInfo.InvariantCulture), cellData.HandsCountFontSize, cellData.HandsCountForeground);

				// The label is skipped entirely when it is as wide as the bar or wider.
				if (formattedText.Width < width)
				{
					// Vertical cells put the text on the bottom edge. Other cells centre it within
					// a span of the bar's height, measured from the top.
					dc.DrawText(formattedText, new Point(startHorizontalPoint + (width - formattedText.Width) / 2,
						cellData.IsVertical ? RenderSize.Height - formattedText.Height : (height - formattedText.Height) / 2));
				}
			}

			if (logic.ShowWeakHandsPercent)
			{
				formattedText = GetFormattedText(logic.WeakHandsPercent.ToString(CultureInfo.InvariantCulture) + " weak", ConfigPostflopDiagram.I.WeakHandsPercentFontSize, "Black", FontProvider.ArialTypefaceBold);

				dc.DrawText(formattedText, new Point(8, (RenderSize.Height - formattedText.Height) / 2));
			}
		}

		/// <summary>
		/// Without a typeface, regular Arial is used. The colour name is resolved through the
		/// shared brush cache.
		/// </summary>
		private FormattedText GetFormattedText(string text, double fontSize, string color, Typeface typeface = null)
		{
			return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
				typeface ?? FontProvider.ArialTypeface, fontSize, brushCache.GetBrush(color));
		}

		public object GetHitedDrawnElement(Point point)
		{
			// Returns the first cell whose range (start, start + width] contains point.X, or null.
			// The Y coordinate is ignored.
			return logic.Cells.FirstOrDefault(x => (x.RelativeStartPointX * ActualWidth) < point.X && point.X <= ((x.RelativeWidth + x.RelativeStartPointX) * ActualWidth));
		}
	}
}
