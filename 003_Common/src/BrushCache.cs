/*
 * Turns brush strings into WPF brushes and keeps one frozen instance per distinct string, so
 * repeated lookups return the same object; the two static instances each hold their own separate
 * cache.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Media;

namespace Common
{
    //http://stackoverflow.com/questions/16737889/serious-memory-leak-in-wpf-when-binding-a-background-brush
    public class BrushCache
    {
        public static BrushCache Default = new BrushCache();
        public static BrushCache FilterGroupsBrushes = new BrushCache();

        private readonly Dictionary<string, Brush> _cache = new Dictionary<string, Brush>();

        public Brush GetBrush(string brushString)
        {
            Brush cached;
            if (string.IsNullOrEmpty(brushString))
                return null;

            if (_cache.TryGetValue(brushString, out cached))
                return cached;
            var brush = (Brush)new BrushConverter().ConvertFromString(brushString);
            if (brush != null)
            {
                _cache.Add(brushString, brush);
                // Freezing makes the shared brush read-only, so no caller can change a brush that
                // other callers also hold.
                brush.Freeze();
            }
            return brush;
        }
    }
}
