/*
 * Extension helpers for WPF brushes: one reads a solid brush's colour, the other returns a
 * changed-opacity copy.
 */
namespace ZenreVex.Common
{
    using System.Windows.Controls;
    using System.Windows.Media;

    using global::Common;

    public static class BrushExtensions
    {
        public static Color ConvertToColor(this Brush brush)
        {
            return brush.Cast<SolidColorBrush>().Color;
        }

        public static Brush Opacity(this Brush brush, double opacity)
        {
            // Cloning gives a modifiable copy, so the caller's brush, even a frozen one, is left
            // unchanged.
            var brushForOpasity = brush.Clone();
            brushForOpasity.Opacity = opacity;

            return brushForOpasity;
        }
    }
}
