using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Common
{
    public static class UIElementExtensions
    {
        /// <summary>
        /// Parent in the visual tree, or in the logical tree for content elements such as Run that
        /// are not visuals.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject d)
        {
            if (d is Visual || d is Visual3D)
                return VisualTreeHelper.GetParent(d) ?? LogicalTreeHelper.GetParent(d);

            return LogicalTreeHelper.GetParent(d);
        }

        /// <summary>
        /// Nearest ancestor of type T (the element itself is not checked); null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject d) where T : DependencyObject
        {
            var parent = GetParent(d);
            while (parent != null && !(parent is T))
                parent = GetParent(parent);

            return (T)parent;
        }

        /// <summary>
        /// Nearest ancestor matching the predicate; null when there is none.
        /// </summary>
        public static DependencyObject FindParent(this DependencyObject d, Func<DependencyObject, bool> predicate)
        {
            var parent = GetParent(d);
            while (parent != null && !predicate(parent))
                parent = GetParent(parent);

            return parent;
        }

        /// <summary>
        /// Nearest ancestor of type T walking the logical tree only.
        /// </summary>
        public static T FindParentLogical<T>(this DependencyObject d) where T : DependencyObject
        {
            var parent = LogicalTreeHelper.GetParent(d);
            while (parent != null && !(parent is T))
                parent = LogicalTreeHelper.GetParent(parent);

            return (T)parent;
        }

        /// <summary>
        /// The window that holds the element (the element itself when it is a window); null when it
        /// is not in a window.
        /// </summary>
        public static Window FindParentWindow(this DependencyObject d)
        {
            return Window.GetWindow(d);
        }

        /// <summary>
        /// How much one unit of the element is scaled on screen, from all transforms between it and
        /// its root visual; null when the element is not shown in a window.
        /// </summary>
        public static Point? GetScaleTransform(this Visual visual)
        {
            var root = PresentationSource.FromVisual(visual)?.RootVisual;
            if (root == null)
                return null;
            if (ReferenceEquals(root, visual))
                return new Point(1, 1);

            var transform = visual.TransformToAncestor(root);
            var origin = transform.Transform(new Point(0, 0));
            var unit = transform.Transform(new Point(1, 1));
            return new Point(unit.X - origin.X, unit.Y - origin.Y);
        }

        /// <summary>
        /// Canvas.Left of the element; an unset value reads as 0.
        /// </summary>
        public static double GetLeft(this UIElement el)
        {
            var left = Canvas.GetLeft(el);
            return double.IsNaN(left) ? 0 : left;
        }

        public static void SetLeft(this UIElement el, double value)
        {
            Canvas.SetLeft(el, value);
        }

        /// <summary>
        /// Canvas.Top of the element; an unset value reads as 0.
        /// </summary>
        public static double GetTop(this UIElement el)
        {
            var top = Canvas.GetTop(el);
            return double.IsNaN(top) ? 0 : top;
        }

        public static void SetTop(this UIElement el, double value)
        {
            Canvas.SetTop(el, value);
        }

        /// <summary>
        /// Moves the element by changing its margin (see ThicknessExtensions.Shift).
        /// </summary>
        public static void ShiftMargin(this FrameworkElement el, double dx, double dy)
        {
            el.Margin = el.Margin.Shift(dx, dy);
        }
    
        /// <summary>
        /// Children in the visual tree, or in the logical tree while the element has no visual
        /// children yet (e.g. before it is shown).
        /// </summary>
        private static System.Collections.Generic.IEnumerable<DependencyObject> GetChildren(DependencyObject d)
        {
            var count = d is Visual || d is Visual3D ? VisualTreeHelper.GetChildrenCount(d) : 0;
            if (count > 0)
            {
                for (var i = 0; i < count; i++)
                    yield return VisualTreeHelper.GetChild(d, i);
                yield break;
            }

            foreach (var child in LogicalTreeHelper.GetChildren(d))
            {
                if (child is DependencyObject dependencyObject)
                    yield return dependencyObject;
            }
        }

        /// <summary>
        /// Nearest descendant (breadth first) matching the predicate; null when there is none.
        /// </summary>
        private static DependencyObject FindChild(DependencyObject d, Func<DependencyObject, bool> predicate)
        {
            var queue = new System.Collections.Generic.Queue<DependencyObject>(GetChildren(d));
            while (queue.Count > 0)
            {
                var child = queue.Dequeue();
                if (predicate(child))
                    return child;

                foreach (var grandChild in GetChildren(child))
                    queue.Enqueue(grandChild);
            }

            return null;
        }

        /// <summary>
        /// Nearest descendant with the given Name; null when there is none.
        /// </summary>
        public static FrameworkElement FindChild(this DependencyObject d, string name)
        {
            return (FrameworkElement)FindChild(d, x => x is FrameworkElement element && element.Name == name);
        }

        /// <summary>
        /// Nearest descendant of type T; null when there is none.
        /// </summary>
        public static T FindChild<T>(this DependencyObject d) where T : DependencyObject
        {
            return (T)FindChild(d, x => x is T);
        }

        /// <summary>
        /// The ancestors (nearest first) whose DataContext is a T.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<FrameworkElement> FindParentsWithDataContext<T>(this DependencyObject d)
        {
            var parent = GetParent(d);
            while (parent != null)
            {
                if (parent is FrameworkElement element && element.DataContext is T)
                    yield return element;
                parent = GetParent(parent);
            }
        }

        /// <summary>
        /// The element inside a scroll viewer that scrolls vertically when needed, and
        /// horizontally only when asked for.
        /// </summary>
        public static ScrollViewer PackedIntoScrollViewer(this FrameworkElement el, bool horizontalScroll)
        {
            return new ScrollViewer
            {
                Content = el,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = horizontalScroll ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled
            };
        }
}
}
