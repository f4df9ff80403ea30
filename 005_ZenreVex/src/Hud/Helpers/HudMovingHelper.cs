/*
 * Lets HUD elements be dragged over a canvas and converts pixel offsets to fractions of the table
 * area and back, so positions follow table resizing. GetDeltaRelativeSize and ShiftByRelativeDelta
 * are inverses; ShiftToVisibleArea clamps an element into its parent grid and reports the shift in
 * relative units.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;
using static Common.MovingHelper;

namespace ZenreVex.Hud.Helpers
{
    public static class HudMovingHelper
    {
        /// <summary>
        /// Hooks up movement events
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindToMovingEvents(UIElement el, MovedEventHandler handler)
        {
            MovingHelper.SetEnabled(el, true);
            MovingHelper.SetMoveByLeftMouse(el, true);
            MovingHelper.SetMoveByRightMouse(el, true);
            MovingHelper.SetContainerType(el, MovingHelper.ContainerTypes.Canvas);
            // The lambda reads the lock flag each time the condition is evaluated, not once when
            // binding.
            MovingHelper.SetCondition(el, () => !ConfigHudGeneral.I.IsHudLocked);
            MovingHelper.SetPublishBoolEventContinuosly(el, true);
            MovingHelper.AddMovedHandler(el, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetDeltaRelativeSize(this Rect tableArea, Point delta)
        {
            // Example: delta (50, -30) on a 1000x600 table gives (0.05, -0.05).
            return new Point
            (
                delta.X / tableArea.Width,
                delta.Y / tableArea.Height
            );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOutParentGrid(this FrameworkElement el)
        {
            var parentGrid = el.FindParent<Grid>();
            if (parentGrid == null) throw new InvalidOperationException("Parent grid can't be null");

            if (el.Margin.Left < 0) return true;
            if (el.Margin.Top < 0) return true;
            // The -1 allows one pixel of overhang: grid width 200, element width 50, left 151
            // gives 200, not out; left 152 gives 201, out.
            if (el.Margin.Left + el.ActualWidth - 1 > parentGrid.ActualWidth) return true;
            if (el.Margin.Top + el.ActualHeight - 1 > parentGrid.ActualHeight) return true;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point ShiftToVisibleArea(this FrameworkElement el, Rect tableArea)
        {
            var parentGrid = el.FindParent<Grid>();
            if (parentGrid == null) throw new InvalidOperationException("Parent grid can't be null");

            Thickness initialMargin = el.Margin;

            // Each margin is clamped to [0, parent size - element size - 2]; grid 300, width 100,
            // left 250 becomes 198. Right and bottom margins reset to 0.
            el.Margin = new Thickness
            (
                Math.Min(parentGrid.ActualWidth  - el.ActualWidth  - 2, Math.Max(0, el.Margin.Left)),
                Math.Min(parentGrid.ActualHeight - el.ActualHeight - 2, Math.Max(0, el.Margin.Top)),
                0, 0
            );

            // Returns the applied shift as a fraction of the table; the 250 to 198 move on a
            // 1000-wide table gives -0.052.
            return new Point
            (
                (el.Margin.Left - initialMargin.Left) / tableArea.Width,
                (el.Margin.Top - initialMargin.Top) / tableArea.Height
            );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShiftByRelativeDelta(FrameworkElement el, Rect tableArea, Point delta)
        {
            // A null element is ignored.
            if (el != null)
            {
                el.ShiftMargin(tableArea.Width * delta.X, tableArea.Height * delta.Y);
            }
        }
    }
}
