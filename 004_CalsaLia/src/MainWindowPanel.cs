/*
 * Custom panel that looks up three children by their x:Name values: PART_SubscriptionView,
 * PART_UpdateView and PART_CenterView. On the path that runs, measure passes only the center child
 * a zero-size constraint. It then reports a width equal to the left child's width plus the
 * center's, and a height equal to the right child's height plus the center's. Arrange gives the
 * center child an empty rect and returns the base result, which is the final size.
 */
namespace CalsaLia
{
	using System.Windows;
	using System.Windows.Controls;

	using ZenreVex.Common.Extensions;

	/// <summary>
	/// Alignes controls inside MainWindow the way we need
	/// </summary>
	public class MainWindowPanel : Panel
	{
		/// <summary>
		/// Each access scans InternalChildren again by name. The layout methods use the result
		/// directly, so all three named children must be present.
		/// </summary>
		private FrameworkElement LeftElement =>
			InternalChildren.FirstFrameworkElementOrDefault(x => x.Name == "PART_SubscriptionView");

		private FrameworkElement RightElement =>
			InternalChildren.FirstFrameworkElementOrDefault(x => x.Name == "PART_UpdateView");

		private FrameworkElement MiddleElement =>
			InternalChildren.FirstFrameworkElementOrDefault(x => x.Name == "PART_CenterView");

		protected override Size MeasureOverride(Size availableSize)
		{
			if (false)
			{
				LeftElement.Measure(new Size(double.MaxValue, double.MaxValue));
				RightElement.Measure(new Size(double.MaxValue, double.MaxValue));
				MiddleElement.Measure(
					new Size(availableSize.Width - LeftElement.DesiredSize.Width, availableSize.Height - RightElement.DesiredSize.Height));
			}
			else
				MiddleElement.Measure(new Size());

			// The left and right children are not measured on this path, so their DesiredSize is
			// whatever an earlier measure left, or zero if there was none.
			double width = LeftElement.DesiredSize.Width + MiddleElement.DesiredSize.Width;
			double height = RightElement.DesiredSize.Height + MiddleElement.DesiredSize.Height;
			return new Size(width, height);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (false)
			{
				Rect middleArea;
				{
					double x = (finalSize.Width - MiddleElement.DesiredSize.Width) / 2;
					double marginX = System.Math.Max(x, LeftElement.DesiredSize.Width);
					double y = finalSize.Height - MiddleElement.DesiredSize.Height;
					double marginY = System.Math.Max((y - RightElement.DesiredSize.Height) / 2, 0);

					double middleAreaWidth = System.Math.Min(MiddleElement.DesiredSize.Width, finalSize.Width - marginX);
					double middleAreaHeight = System.Math.Min(MiddleElement.DesiredSize.Height, finalSize.Height - marginY - RightElement.DesiredSize.Height);

					middleArea = new Rect(marginX, marginY, middleAreaWidth, middleAreaHeight);
				}
				LeftElement.Arrange(new Rect(0, 0, LeftElement.DesiredSize.Width, LeftElement.DesiredSize.Height));
				RightElement.Arrange(new Rect(finalSize.Width - RightElement.DesiredSize.Width, finalSize.Height - RightElement.DesiredSize.Height, RightElement.DesiredSize.Width, RightElement.DesiredSize.Height));
				MiddleElement.Arrange(middleArea);
			}
			else
				MiddleElement.Arrange(new Rect());

			// The left and right children are not arranged here; the base call only returns
			// finalSize.
			return base.ArrangeOverride(finalSize);
		}
	}
}
