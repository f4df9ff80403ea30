/*
 * Extension methods on WPF Rect for tolerant comparison, simple geometry such as centre, shift,
 * scale, margins and clamping a point, overlap tests and rounding. Rect is a struct, so each
 * method works on its own copy and returns a new value, and the caller's rectangle is never
 * changed.
 */
using System.Windows;
using System.Runtime.CompilerServices;

namespace Common
{
	public static class RectExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsAlmostEqual(this Rect rect, Rect rectToCompare, double deviation = 1e-05)
		{
			// Each of the four coordinates must lie within deviation of its counterpart, and
			// evaluation stops at the first one that does not.
			return rect.Height.IsAlmostEqual(rectToCompare.Height, deviation) &&
				rect.Width.IsAlmostEqual(rectToCompare.Width, deviation) &&
				rect.X.IsAlmostEqual(rectToCompare.X, deviation) &&
				rect.Y.IsAlmostEqual(rectToCompare.Y, deviation);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Point Center(this Rect rect)
		{
			return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect Shift(this Rect rect, double dx, double dy)
		{
			return new Rect(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCoveredBy(this Rect rect, Rect coveringRect)
		{
			// Both rectangles are axis-aligned, so having all four corners inside coveringRect
			// means the whole of rect lies within it.
			return coveringRect.Contains(rect.BottomLeft) && coveringRect.Contains(rect.TopLeft) && coveringRect.Contains(rect.TopRight) && coveringRect.Contains(rect.BottomRight);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect GetIntersectionWith(this Rect rect, Rect rect1)
		{
			// Intersect changes only this method's copy of rect; when the two rectangles do not
			// meet, the copy becomes Rect.Empty.
			rect.Intersect(rect1);
			return rect;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OverlayedBy(this Rect rect, Rect rect1)
		{
			var intersection = rect.GetIntersectionWith(rect1);
			// Rect.Empty has negative-infinity width and fails this test, and rectangles that only
			// touch give zero width or height, so touching edges do not count as an overlay.
			return intersection.Width > 0 && intersection.Height > 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect CloneRectangle(this Rect rect)
		{
			return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Point GetNearestPointTo(this Rect rect, Point point)
		{
			double x, y;
			// Each axis is clamped separately: for rect (0,0,10,10) and point (15,-3), x clamps to
			// 10 and y to 0, giving (10,0), while an inside point is returned unchanged.
			if (point.X <= rect.X)
				x = rect.X;
			else if (point.X >= rect.X + rect.Width)
				x = rect.X + rect.Width;
			else
				x = point.X;

			if (point.Y <= rect.Y)
				y = rect.Y;
			else if (point.Y >= rect.Y + rect.Height)
				y = rect.Y + rect.Height;
			else
				y = point.Y;
			return new Point(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect Scale(this Rect rect, double scaleX, double scaleY)
		{
			// Position is scaled as well as size, about the origin: (2,3,4,5) scaled by 2 and 1
			// gives (4,3,8,5).
			return new Rect(rect.X * scaleX, rect.Y * scaleY, rect.Width * scaleX,
				rect.Height * scaleY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect SubsctractMargin(this Rect rect, double margin)
		{
			// Margin 2 on (0,0,10,10) gives (2,2,6,6); a margin above half the width or height
			// makes the size negative, which the Rect constructor rejects with ArgumentException.
			return new Rect(rect.X + margin, rect.Y + margin, rect.Width - 2 * margin,
				rect.Height - 2 * margin);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect ExtentTop(this Rect rect, double delta)
		{
			// The top edge moves up by delta while the bottom stays fixed; a negative delta
			// shrinks the rectangle from the top.
			return new Rect(rect.X, rect.Y - delta, rect.Width, rect.Height + delta);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect Rounded(this Rect rect, int digit = 0)
		{
			return new Rect(rect.X.Rounded(digit), rect.Y.Rounded(digit), rect.Width.Rounded(digit), rect.Height.Rounded(digit));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Size Size(this Rect rect)
		{
			return new Size(rect.Width, rect.Height);
		}
	
		/// <summary>
		/// True for the default rect: position and size all zero.
		/// </summary>
		public static bool IsDefault(this Rect rect)
		{
			// Rect.Empty is not the default value, so it gives false here.
			return rect.Equals(default(Rect));
		}
}
}
