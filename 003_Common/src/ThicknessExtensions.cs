using System.Windows;

namespace Common
{
    public static class ThicknessExtensions
    {
        /// <summary>
        /// Moves a margin by dx, dy: left and top grow by the shift while right and bottom shrink by
        /// it, so a stretched element keeps its size. Right and bottom may go negative.
        /// </summary>
        public static Thickness Shift(this Thickness thickness, double dx, double dy)
        {
            return new Thickness(thickness.Left + dx, thickness.Top + dy, thickness.Right - dx, thickness.Bottom - dy);
        }

        /// <summary>
        /// Adds the given amounts to each side.
        /// </summary>
        public static Thickness Shift(this Thickness thickness, double left, double top, double right, double bottom)
        {
            return new Thickness(thickness.Left + left, thickness.Top + top, thickness.Right + right, thickness.Bottom + bottom);
        }

        /// <summary>
        /// Adds delta side by side.
        /// </summary>
        public static Thickness Shift(this Thickness thickness, Thickness delta)
        {
            return thickness.Shift(delta.Left, delta.Top, delta.Right, delta.Bottom);
        }

        public static Thickness Multiply(this Thickness thickness, double factor)
        {
            return new Thickness(thickness.Left * factor, thickness.Top * factor, thickness.Right * factor, thickness.Bottom * factor);
        }

        /// <summary>
        /// Divides each side by its own divider.
        /// </summary>
        public static Thickness Divide(this Thickness thickness, double left, double top, double right, double bottom)
        {
            return new Thickness(thickness.Left / left, thickness.Top / top, thickness.Right / right, thickness.Bottom / bottom);
        }

        /// <summary>
        /// True when no side is negative.
        /// </summary>
        public static bool IsPositive(this Thickness thickness)
        {
            return thickness.Left >= 0 && thickness.Top >= 0 && thickness.Right >= 0 && thickness.Bottom >= 0;
        }

        /// <summary>
        /// True for the default thickness: all sides zero.
        /// </summary>
        public static bool IsDefault(this Thickness thickness)
        {
            return thickness.Equals(default(Thickness));
        }
    }
}
