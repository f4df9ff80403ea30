using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Draws a graph's lines (GraphViewModel.GraphLines) between consecutive points, each in its own
	/// colour, with coordinates treated as fractions of the element's size, as WinGraphLines does.
	/// </summary>
	public class GraphLinesElement : FrameworkElement
	{
		public static readonly DependencyProperty LinesProperty =
			DependencyProperty.Register("Lines", typeof (IEnumerable<GraphLineViewModel>), typeof (GraphLinesElement), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		public IEnumerable<GraphLineViewModel> Lines
		{
			get => (IEnumerable<GraphLineViewModel>)GetValue(LinesProperty);
			set => SetValue(LinesProperty, value);
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (Lines == null)
				return;

			foreach (var line in Lines)
			{
				var pen = new Pen(line.Brush.ToBrush(), 2.0);
				pen.Freeze();

				for (int i = 1; i < line.Points.Count; i++)
				{
					drawingContext.DrawLine(pen, line.Points[i - 1].Scale(RenderSize.Width, RenderSize.Height), line.Points[i].Scale(RenderSize.Width, RenderSize.Height));
				}
			}
		}
	}
}
