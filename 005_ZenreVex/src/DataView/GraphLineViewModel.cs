using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One chart line with the point nearest the mouse highlighted. Points are fractions of the
    /// plot sorted by ascending X.
    /// </summary>
    public class GraphLineViewModel : ObservableObject
    {
        private Point? _highlightedPoint;

        public GraphLineViewModel(GraphLineData data)
        {
            Points = data.Points ?? new List<Point>();
            Brush = data.Brush;
            GraphName = data.GraphName;
        }

        public List<Point> Points { get; }

        public string Brush { get; }

        public string GraphName { get; }

        public Point? HighlightedPoint
        {
            get => _highlightedPoint;
            set
            {
                _highlightedPoint = value;
                RaisePropertyChanged(nameof(HighlightedPoint));
            }
        }

        /// <summary>
        /// Highlights the point whose X is nearest pointX; values at or beyond the ends take the
        /// first or last point.
        /// </summary>
        public void HighlightPoint(double pointX)
        {
            if (Points.Count == 0)
                return;

            if (Points.Count == 1 || pointX <= 0)
            {
                HighlightedPoint = Points[0];
                return;
            }

            if (pointX >= 1)
            {
                HighlightedPoint = Points.Last();
                return;
            }

            HighlightedPoint = Points.OrderBy(x => Math.Abs(x.X - pointX)).First();
        }

        public void UnhighlightPoint()
        {
            HighlightedPoint = null;
        }
    }
}
