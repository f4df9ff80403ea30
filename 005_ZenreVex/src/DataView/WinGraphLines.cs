/*
 * Draws a line graph of up to four series from a list of WinGraphPoint values, each shown or
 * hidden by its own bool dependency property and stroked with a shared frozen pen. Every
 * dependency property is registered with AffectsRender, so setting any of them makes WPF
 * invalidate the element and call OnRender again. OnRender walks consecutive pairs of points and
 * draws one segment per enabled series, passing each point through Scale with the element's
 * current render width and height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Common;


namespace ZenreVex.DataView
{
	public class WinGraphLines : FrameworkElement
	{
		
		#region DependencyProperty

		/// <summary>
		/// Only assigning a different list triggers a re-render; adding to or editing the list
		/// already set does not, because the property still holds the same reference.
		/// </summary>
		public static readonly DependencyProperty PointsProperty =
			DependencyProperty.Register("Points", typeof (List<WinGraphPoint>), typeof (WinGraphLines), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		public List<WinGraphPoint> Points
		{
			get => (List<WinGraphPoint>)GetValue(PointsProperty);
			set => SetValue(PointsProperty, value);
		}

		/// <summary>
		/// Each visibility flag defaults to true, so a series is drawn unless switched off.
		/// </summary>
		public static readonly DependencyProperty IsNetWonVisibleProperty =
			DependencyProperty.Register("IsNetWonVisible", typeof (bool), typeof (WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
		public bool IsNetWonVisible
		{
			get => (bool)GetValue(IsNetWonVisibleProperty);
			set => SetValue(IsNetWonVisibleProperty, value);
		}

		public static readonly DependencyProperty IsAllinEvVisibleProperty =
			DependencyProperty.Register("IsAllinEvVisible", typeof (bool), typeof (WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
		public bool IsAllinEvVisible
		{
			get => (bool)GetValue(IsAllinEvVisibleProperty);
			set => SetValue(IsAllinEvVisibleProperty, value);
		}

		public static readonly DependencyProperty IsWonAtSdVisibleProperty =
			DependencyProperty.Register("IsWonAtSdVisible", typeof (bool), typeof (WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
		public bool IsWonAtSdVisible
		{
			get => (bool)GetValue(IsWonAtSdVisibleProperty);
			set => SetValue(IsWonAtSdVisibleProperty, value);
		}

		public static readonly DependencyProperty IsWonWithoutSdVisibleProperty =
			DependencyProperty.Register("IsWonWithoutSdVisible", typeof (bool), typeof (WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
		public bool IsWonWithoutSdVisible
		{
			get => (bool)GetValue(IsWonWithoutSdVisibleProperty);
			set => SetValue(IsWonWithoutSdVisibleProperty, value);
		}
		#endregion

		/// <summary>
		/// Pens are static and shared by every instance; the static constructor builds and freezes
		/// each one once, which makes it unmodifiable and shareable across renders.
		/// </summary>
		private static Pen _netWonPen;
		private static Pen _allinEvPen;
		private static Pen _wonAtSdPen;
		private static Pen _wonWithoutSdPen;

		static WinGraphLines()
		{
			_netWonPen = new Pen("#11bb73".ToBrush(), 2.0);
			_netWonPen.Freeze();
			_allinEvPen = new Pen("#fdff51".ToBrush(), 2.0);
			_allinEvPen.Freeze();
			_wonAtSdPen = new Pen("#3c9ff4".ToBrush(), 2.0);
			_wonAtSdPen.Freeze();
			_wonWithoutSdPen = new Pen("#e53e74".ToBrush(), 2.0);
			_wonWithoutSdPen.Freeze();
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// With no points there is nothing to draw; a single point also yields no segment
			// because the loop starts at index 1.
			if (Points == null || Points.Count == 0)
				return;

			WinGraphPoint last = Points[0];
			WinGraphPoint current;
			// Each pass draws from the previous point to Points[i], then the iterator moves
			// current into last, so N points give N−1 segments per series.
			for (int i = 1; i < Points.Count; last = current, i++)
			{
				current = Points[i];

				// Series are drawn in this order, so later ones paint over earlier ones where they
				// cross, leaving net won on top.
				if (IsAllinEvVisible)
				{
					drawingContext.DrawLine(_allinEvPen, new Point(last.X, last.AllinEv).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AllinEv).Scale(RenderSize.Width, RenderSize.Height));
				}

				if (IsWonAtSdVisible)
				{
					drawingContext.DrawLine(_wonAtSdPen, new Point(last.X, last.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height));
				}

				if (IsWonWithoutSdVisible)
				{
					drawingContext.DrawLine(_wonWithoutSdPen, new Point(last.X, last.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height));
				}

				if (IsNetWonVisible)
				{
					drawingContext.DrawLine(_netWonPen, new Point(last.X, last.AmountWon).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWon).Scale(RenderSize.Width, RenderSize.Height));
				}
			}
		}
	}
}
