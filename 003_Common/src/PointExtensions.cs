using System;
using System.Windows;

namespace Common
{
    public static class PointExtensions
    {
        public static Point Shift(this Point point, double dx, double dy)
        {
            return new Point(point.X + dx, point.Y + dy);
        }

        /// <summary>
        /// Adds delta's X and Y to the point.
        /// </summary>
        public static Point Shift(this Point point, Point delta)
        {
            return new Point(point.X + delta.X, point.Y + delta.Y);
        }

        /// <summary>
        /// Straight-line distance between the two points.
        /// </summary>
        public static double DistanceTo(this Point point, Point other)
        {
            var dx = point.X - other.X;
            var dy = point.Y - other.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
