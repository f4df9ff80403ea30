/*
 * Holds the points and series flags for a win graph and chooses the point to highlight for a
 * horizontal position, where 0 or below means the first point and 1 or above the last. Only
 * HighlightedPoint raises a change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.DataView
{
	public class WinGraphLinesViewModel : ObservableObject
	{
		public List<WinGraphPoint> Points { get; set; }
		public bool IsNetWonVisible { get; set; }
		public bool IsAllinEvVisible { get; set; }
		public bool IsWonAtSdVisible { get; set; }
		public bool IsWonWithoutSdVisible { get; set; }

		public WinGraphLinesViewModel(List<WinGraphPoint> points, bool isNetWonVisible, bool isAllinEvVisible, bool isWonAtSdVisible, bool isWonWithoutSdVisible)
		{
			Points = points;
			IsNetWonVisible = isNetWonVisible;
			IsAllinEvVisible = isAllinEvVisible;
			IsWonAtSdVisible = isWonAtSdVisible;
			IsWonWithoutSdVisible = isWonWithoutSdVisible;
		}

		private WinGraphPoint? _highlightedPoint;
		public WinGraphPoint? HighlightedPoint
		{
			get => _highlightedPoint;
			set
			{
				_highlightedPoint = value;
				RaisePropertyChanged(nameof(HighlightedPoint));
			}
		}

		public void HighlightPoint(double pointX)
		{
			// Points is read without a null check, so it must be set.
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

			// Scans until the distance to pointX grows and takes the point before; this is the
			// nearest only if X ascends. With X 0, 0.5, 1 and pointX 0.3 the distances are 0.3,
			// 0.2, 0.7, so index 1 wins; starting at MaxValue keeps index 0 from stepping back.
			double lastDistance = double.MaxValue;
			for (int i = 0; i < Points.Count; i++)
			{
				var currentDistance = Math.Abs(Points[i].X - pointX);

				if (currentDistance > lastDistance)
				{
					HighlightedPoint = Points[i - 1];
					return;
				}

				lastDistance = currentDistance;
			}

			// The distance never grew, so the last point is closest.
			HighlightedPoint = Points.Last();
		}

		public void UnhighlightPoint()
		{
			HighlightedPoint = null;
		}
	}
}
