using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Builds and refreshes the views of a tree of FrameworkElementLogical. Each view keeps a link
    /// to the logical element it was built from.
    /// </summary>
    public static class ManualTreeHelper
    {
        public static readonly DependencyProperty LogicalViewProperty = DependencyProperty.RegisterAttached(
            "LogicalView", typeof(FrameworkElementLogical), typeof(ManualTreeHelper), new PropertyMetadata(null));

        public static FrameworkElementLogical GetLogicalView(DependencyObject view) => (FrameworkElementLogical)view.GetValue(LogicalViewProperty);

        public static void SetLogicalView(FrameworkElement view, FrameworkElementLogical logical) => view.SetValue(LogicalViewProperty, logical);

        /// <summary>
        /// Builds the view of the logical element and, depth first, the views of its children,
        /// each added to its parent's view. parentView and parentLogical are the already built
        /// parent, or null for a root.
        /// </summary>
        public static FrameworkElement BuildVisualTree(FrameworkElement parentView, FrameworkElementLogical logical, FrameworkElementLogical parentLogical)
        {
            if (logical == null)
                return null;

            var view = logical.GetRootView();
            if (view == null)
                return null;

            logical.RootView = view;
            SetLogicalView(view, logical);
            logical.PopulateRootView(view);

            foreach (var child in logical.Children.ToList())
            {
                var childView = BuildVisualTree(view, child, logical);
                if (childView != null)
                    logical.AddChild(view, childView);
            }

            logical.IsInitialized = true;
            logical.RequiresUpdate = false;

            return view;
        }

        /// <summary>
        /// Brings the views in line with the logical tree: an element flagged RequiresUpdate gets its
        /// view updated (a new view replaces the old one in the parent), children added since the
        /// last build get views, and views of removed children are taken out.
        /// </summary>
        public static void UpdateVisualTree(FrameworkElementLogical logical)
        {
            var view = logical?.RootView;
            if (view == null)
                return;

            if (logical.RequiresUpdate)
            {
                var updatedView = logical.UpdateRootView(view);
                logical.RequiresUpdate = false;

                if (updatedView != null && updatedView != view)
                {
                    ReplaceInParent(logical, view, updatedView);
                    logical.RootView = updatedView;
                    SetLogicalView(updatedView, logical);

                    foreach (var child in logical.Children.ToList())
                    {
                        var childView = BuildVisualTree(updatedView, child, logical);
                        if (childView != null)
                            logical.AddChild(updatedView, childView);
                    }

                    logical.IsInitialized = true;
                    return;
                }
            }

            var childrenViews = new HashSet<FrameworkElement>(logical.GetChildrenViews(view));
            var logicalChildrenViews = new HashSet<FrameworkElement>();

            foreach (var child in logical.Children.ToList())
            {
                if (child.RootView == null || !childrenViews.Contains(child.RootView))
                {
                    var childView = BuildVisualTree(view, child, logical);
                    if (childView != null)
                    {
                        logical.AddChild(view, childView);
                        logicalChildrenViews.Add(childView);
                    }
                }
                else
                {
                    UpdateVisualTree(child);
                    if (child.RootView != null)
                        logicalChildrenViews.Add(child.RootView);
                }
            }

            foreach (var childView in childrenViews.Where(x => !logicalChildrenViews.Contains(x) && GetLogicalView(x) != null))
                logical.RemoveChild(view, childView);
        }

        private static void ReplaceInParent(FrameworkElementLogical logical, FrameworkElement oldView, FrameworkElement newView)
        {
            var parent = logical.Parent;
            var parentView = parent?.RootView;
            if (parentView == null)
                return;

            parent.RemoveChild(parentView, oldView);
            parent.AddChild(parentView, newView);
        }
    }
}
