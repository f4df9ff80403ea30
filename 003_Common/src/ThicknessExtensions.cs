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
    }
}
