/*
 * Draws a chart background grid of vertical and horizontal lines with optional text labels.
 * OnRender reserves a 50 by 20 label margin on the right and bottom, then places each
 * GraphGridLineData by scaling its fractional offset to the remaining plot size. Line pens are
 * built lazily from three brushes and chosen per line by its highlight and main-axis flags, while
 * labels use Brush2 or Brush3 directly.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	public class GraphGrid : FrameworkElement
	{
		/// <summary>
		/// AffectsRender makes assigning a new list trigger OnRender; changing items inside the
		/// same list does not.
		/// </summary>
		public static readonly DependencyProperty VerticalLinesProperty = DependencyProperty.Register(nameof(VerticalLines),
			typeof(List<GraphGridLineData>), typeof(GraphGrid),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty HorizontalLinesProperty = DependencyProperty.Register(nameof(HorizontalLines),
			typeof(List<GraphGridLineData>), typeof(GraphGrid),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty Brush1Property = DependencyProperty.Register(nameof(Brush1),
			typeof(Brush), typeof(GraphGrid),
			new PropertyMetadata(null));

		private Pen _pen1;

		public List<GraphGridLineData> VerticalLines
		{
			get => (List<GraphGridLineData>)GetValue(VerticalLinesProperty);
			set => SetValue(VerticalLinesProperty, value);
		}

		public List<GraphGridLineData> HorizontalLines
		{
			get => (List<GraphGridLineData>)GetValue(HorizontalLinesProperty);
			set => SetValue(HorizontalLinesProperty, value);
		}

		public Brush Brush1
		{
			get => (Brush)GetValue(Brush1Property);
			set => SetValue(Brush1Property, value);
		}

		public static readonly DependencyProperty Brush2Property = DependencyProperty.Register(nameof(Brush2),
			typeof(Brush), typeof(GraphGrid),
			new PropertyMetadata(null));

		private Pen _pen2;

		public Brush Brush2
		{
			get => (Brush)GetValue(Brush2Property);
			set => SetValue(Brush2Property, value);
		}
		
		public static readonly DependencyProperty Brush3Property = DependencyProperty.Register(nameof(Brush3),
			typeof(Brush), typeof(GraphGrid),
			new PropertyMetadata(null));

		private Pen _pen3;

		public Brush Brush3
		{
			get => (Brush)GetValue(Brush3Property);
			set => SetValue(Brush3Property, value);
		}

		public Pen Pen1
		{
			get
			{
				if (_pen1 == null)
				{
					// Built once from the current Brush1 at 0.5 thickness and frozen; every later
					// render reuses this pen.
					_pen1 = new Pen(Brush1, 0.5);
					_pen1.Freeze();
				}

				return _pen1;
			}
		}

		public Pen Pen2
		{
			get
			{
				if (_pen2 == null)
				{
					_pen2 = new Pen(Brush2, 0.5);
					_pen2.Freeze();
				}

				return _pen2;
			}
		}

		public Pen Pen3
		{
			get
			{
				if (_pen3 == null)
				{
					_pen3 = new Pen(Brush3, 1);
					_pen3.Freeze();
				}

				return _pen3;
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// The plot area excludes a 50-wide right strip and a 20-high bottom strip for labels,
			// so a 450 by 320 control gives a 400 by 300 plot.
			var amountTextSize = new Size(50, 20);
			var size = new Size(RenderSize.Width - amountTextSize.Width, RenderSize.Height - amountTextSize.Height);

			// Without vertical lines nothing is drawn, horizontal lines included.
			if (VerticalLines == null)
				return;

			foreach (var verticalLine in VerticalLines)
			{
				// Highlight wins over main axis; all other lines get the thin Pen1.
				var pen = verticalLine.IsHighlightedAxe ? Pen2 : verticalLine.IsMainAxe ? Pen3 : Pen1;
				// Offset is a fraction of plot width: 0.25 in a 400-wide plot puts the line at x =
				// 100.
				drawingContext.DrawLine(pen, new Point(verticalLine.Offset * size.Width, 0),
					new Point(verticalLine.Offset * size.Width, size.Height));

				if (verticalLine.Title != null)
				{
					var brush = verticalLine.IsTitleHighlighed ? Brush3 : Brush2;
					var formattedText = CreateFormattedText(verticalLine.Title, brush, 12);
					// The label is centered horizontally on its line, 5 units below the plot area.
					drawingContext.DrawText(formattedText, new Point(verticalLine.Offset * size.Width - formattedText.Width / 2,
						size.Height + 5));
				}
			}

			if (HorizontalLines != null)
			{
				foreach (var horizontalLine in HorizontalLines)
				{
					var pen = Pen1;
					if (horizontalLine.IsHighlightedAxe)
						pen = Pen2;
					else if (horizontalLine.IsMainAxe)
						pen = Pen3;

					drawingContext.DrawLine(pen, new Point(0, size.Height * horizontalLine.Offset),
						new Point(size.Width, size.Height * horizontalLine.Offset));

					if (horizontalLine.Title != null)
					{
						var brush = horizontalLine.IsTitleHighlighed ? Brush3 : Brush2;
						var formattedText = CreateFormattedText(horizontalLine.Title, brush, 12);
						// The label sits 5 units right of the plot, vertically centered on its
						// line.
						drawingContext.DrawText(formattedText, new Point(size.Width + 5,
							size.Height * horizontalLine.Offset - formattedText.Height / 2));
					}
				}
			}
		}

		private FormattedText CreateFormattedText(string text, Brush brush, double fontSize)
		{
			return new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
				FontProvider.Roboto, fontSize, brush);
		}
	}

	public class GraphGridLineData
	{
		/// <summary>
		/// Fraction of plot width for vertical lines or plot height for horizontal lines, with 0 at
		/// the left or top.
		/// </summary>
		public double Offset;
		public string Title;
		/// <summary>
		/// Selects Pen2 and takes precedence over IsMainAxe, which selects the thicker Pen3.
		/// </summary>
		public bool IsHighlightedAxe;
		public bool IsMainAxe;
		/// <summary>
		/// Chooses Brush3 instead of Brush2 for the label.
		/// </summary>
		public bool IsTitleHighlighed;
	}
}
