/*
 * Holds a slot's current and starting rectangles and indices, plus its element, so items can be
 * reordered while one is dragged.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class ChromeSlot
    {
        public Rect Bounds;

        public Rect InitialBounds;

        public int InitialIndex;

        public int CurrentIndex;

        public bool IsDragInitiatorSlot;

        public Point BoundsCenter => new Point(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);

        public FrameworkElement Item;

        /// <summary>
        /// Left and top are the offset from InitialBounds and right and bottom are its negation, so
        /// X 100 to 150 gives 50,0,-50,0: a shift without resizing.
        /// </summary>
        public Thickness GetMarginFromInitialBounds()
        {
            return new Thickness(Bounds.X - InitialBounds.X, Bounds.Y - InitialBounds.Y, -(Bounds.X - InitialBounds.X), -(Bounds.Y - InitialBounds.Y));
        }
    }
}
