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
    
        /// <summary>
        /// Multiplies X and Y by their factors, e.g. a relative position by an area's size.
        /// </summary>
        public static Point Scale(this Point point, double scaleX, double scaleY)
        {
            return new Point(point.X * scaleX, point.Y * scaleY);
        }

        /// <summary>
        /// Divides X by the width and Y by the height, e.g. to make a position relative to an
        /// area.
        /// </summary>
        public static Point Divide(this Point point, Size size)
        {
            return new Point(point.X / size.Width, point.Y / size.Height);
        }
}
}
