/*
 * Holds what a graph view binds to: grid lines, plotted lines, axis units and the values for the
 * point under the mouse. OnMouseMove has every line highlight its point at the mouse X, then maps
 * normalized coordinates back into the axis ranges the constructor stored. OnMouseLeave clears the
 * highlight. Both handlers do nothing on an empty graph.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ZenreVex.DataView
{
	public class GraphViewModel : ObservableObject
	{
		private readonly Range WinGraphRange;
		private readonly Range WinGraphFillPercentageRange;

		private List<GraphGridLineData> _verticalGridLines;
		private List<GraphGridLineData> _horizontalGridLines;
		private bool _isEmpty;
		private ObservableCollection<GraphLineViewModel> _graphLines;
		private bool _isPointsHighlighted;
		private GraphPointsDetailsViewModel _graphPointDetails;
		private double _highlightedPointsX;

		public string UnitsX
		{
			get;
			set;
		}

		public string UnitsY
		{
			get;
			set;
		}

		public List<GraphGridLineData> VerticalGridLines
		{
			get { return _verticalGridLines; }
			set
			{
				_verticalGridLines = value;
				RaisePropertyChanged(nameof(VerticalGridLines));
			}
		}

		public List<GraphGridLineData> HorizontalGridLines
		{
			get { return _horizontalGridLines; }
			set
			{
				_horizontalGridLines = value;
				RaisePropertyChanged(nameof(HorizontalGridLines));
			}
		}

		public bool IsEmpty
		{
			get { return _isEmpty; }
			set
			{
				_isEmpty = value;
				RaisePropertyChanged(nameof(IsEmpty));
			}
		}

		public GraphViewModel(List<GraphLineViewModel> graphLines, List<GraphGridLineData> verticalGridLines,
			List<GraphGridLineData> horizontalGridLines, string unitsX, string unitsY,
			Range rangeX, Range rangeY)
		{
			// The graph counts as empty for a null or empty list, or when every line has null or
			// empty Points; otherwise IsEmpty keeps its default of false.
			if (graphLines == null || graphLines.Count == 0 || graphLines.All(x => x.Points == null || x.Points.Count == 0))
			{
				IsEmpty = true;
			}
			WinGraphRange = rangeX;
			WinGraphFillPercentageRange = rangeY;

			VerticalGridLines = verticalGridLines;
			HorizontalGridLines = horizontalGridLines;

			GraphLines = graphLines.ToObservableCollection();

			UnitsX = unitsX;
			UnitsY = unitsY;
		}

		public ObservableCollection<GraphLineViewModel> GraphLines
		{
			get { return _graphLines; }
			set
			{
				_graphLines = value;
				RaisePropertyChanged(nameof(GraphLines));
			}
		}

		public bool IsPointsHighlighted
		{
			get { return _isPointsHighlighted; }
			set
			{
				_isPointsHighlighted = value;
				RaisePropertyChanged(nameof(IsPointsHighlighted));
			}
		}

		public GraphPointsDetailsViewModel GraphPointDetails
		{
			get { return _graphPointDetails; }
			set
			{
				_graphPointDetails = value;
				RaisePropertyChanged(nameof(GraphPointDetails));
			}
		}

		public double HighlightedPointsX
		{
			get { return _highlightedPointsX; }
			set
			{
				_highlightedPointsX = value;
				RaisePropertyChanged(nameof(HighlightedPointsX));
			}
		}

		public void OnMouseMove(double mouseRelativeX)
		{
			if (IsEmpty)
			{
				return;
			}

			// Every line picks its own highlighted point, but the X value shown below is read from
			// the first line only.
			IsPointsHighlighted = true;
			HighlightedPointsX = mouseRelativeX;
			GraphLines.ForEach(x => x.HighlightPoint(mouseRelativeX));
			// With Left -50 and Width 200, a normalized X of 0.25 shows as 0.25 * 200 - 50 = 0, to
			// two decimals.
			GraphPointDetailViewModel xDetailsViewModel = new GraphPointDetailViewModel()
			{
				Brush = "White",
				GraphName = UnitsX,
				Value = WinGraphHelper.GetTitle(GraphLines.First().HighlightedPoint.Value.X * WinGraphRange.Width + WinGraphRange.Left,
					precision: 2),
			};
			// The X entry comes first, then one entry per line with its brush and name. A line's Y
			// of 0.25 on the same range shows as (1 - 0.25) * 200 - 50 = 100 with UnitsY, so the Y
			// axis is flipped.
			GraphPointDetails = new GraphPointsDetailsViewModel(xDetailsViewModel
				.ToIEnumerableWithSingleItem()
				.Union(GraphLines
				.Select(x => new GraphPointDetailViewModel()
				{
					Brush = x.Brush,
					GraphName = x.GraphName,
					Value = WinGraphHelper.GetTitle((1 - x.HighlightedPoint.Value.Y) * WinGraphFillPercentageRange.Width + WinGraphFillPercentageRange.Left,
					precision: 2, units: UnitsY),
				})));
		}

		public void OnMouseLeave()
		{
			if (IsEmpty)
			{
				return;
			}

			// GraphPointDetails and HighlightedPointsX keep their last values; only the flag and
			// each line's highlight are cleared.
			IsPointsHighlighted = false;
			GraphLines.ForEach(x => x.UnhighlightPoint());
		}
	}
}
