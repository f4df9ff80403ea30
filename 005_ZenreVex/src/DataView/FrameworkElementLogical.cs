/*
 * Base for nodes of a logical tree, each of which describes one WPF element: layout settings, a
 * parent link and an ordered child list. A subclass builds its control in GetRootView and, if it
 * is a container, overrides AddChild, RemoveChild and GetChildrenViews to attach child views. All
 * three do nothing by default. SetProperties copies this node's layout values onto a built
 * element. The fluent helpers change the node and return it, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public abstract class FrameworkElementLogical
    {
        public FrameworkElementLogical Parent;
        public bool IsInitialized;
        public bool RequiresUpdate;
        public Thickness Margin;
        public VerticalAlignment VerticalAlignment;
        public HorizontalAlignment HorizontalAlignment;
        /// <summary>
        /// Starts as an empty list, so FirstChild and GetAllChildren work on a fresh node.
        /// </summary>
        public List<FrameworkElementLogical> Children = new List<FrameworkElementLogical>();
        /// <summary>
        /// Column, Row and the spans are only written to an element by SetProperties when above the
        /// Grid defaults of 0 and 1.
        /// </summary>
        public int Column;
        public int Row;
        public int ColumnSpan;
        public int RowSpan;
        public bool IsRemovedFromVisualTree;
        /// <summary>
        /// Null means no DockPanel.Dock is set on the element.
        /// </summary>
        public Dock? Dock;

        public abstract FrameworkElement GetRootView();

        public FrameworkElement RootView { get; set; }

        public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
        }

        public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
        }

        public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            yield break;
        }

        public virtual void PopulateRootView(FrameworkElement rootView)
        {
        }

        public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return rootView;
        }

        public FrameworkElementLogical FirstChild
        {
            get { return Children.Count > 0 ? Children[0] : null; }
        }

        /// <summary>
        /// The child is not taken out of a previous parent's Children. Adding the same child twice
        /// lists it twice.
        /// </summary>
        public void AddLogicalChild(FrameworkElementLogical child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        /// <summary>
        /// Remove drops only the first occurrence. The child is flagged as removed even if it was
        /// not in the list, and its Parent link is kept.
        /// </summary>
        public void RemoveLogicalChild(FrameworkElementLogical child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));

            Children?.Remove(child);
            child.IsRemovedFromVisualTree = true;
        }

        public T SetProperties<T>(T el) where T : FrameworkElement
        {
            el.Margin = Margin;
            el.VerticalAlignment = VerticalAlignment;
            el.HorizontalAlignment = HorizontalAlignment;
            // Zero or unit values are skipped rather than reset, so a reused element keeps any
            // earlier grid position. For example, Column 2 sets column 2, but Column 0 changes
            // nothing.
            if (Column > 0)
                Grid.SetColumn(el, Column);
            if (Row > 0)
                Grid.SetRow(el, Row);
            if (ColumnSpan > 1)
                Grid.SetColumnSpan(el, ColumnSpan);
            if (RowSpan > 1)
                Grid.SetRowSpan(el, RowSpan);
            if (Dock.HasValue)
                DockPanel.SetDock(el, Dock.Value);
            return el;
        }

        public FrameworkElementLogical AlignTopLeft()
        {
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
            return this;
        }

        public FrameworkElementLogical AlignToCenter()
        {
            VerticalAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Center;
            return this;
        }

        /// <summary>
        /// Only the left side is required: WithMargin(5) gives a margin of 5,0,0,0.
        /// </summary>
        public FrameworkElementLogical WithMargin(double left, double top = 0d, double right = 0d, double bottom = 0d)
        {
            Margin = new Thickness(left, top, right, bottom);
            return this;
        }

        /// <summary>
        /// Walks the tree depth-first and yields each node before its own descendants. For example,
        /// children B (with child C) and D yield B, C, D.
        /// </summary>
        public IEnumerable<FrameworkElementLogical> GetAllChildren()
        {
            foreach (var child in Children)
            {
                yield return child;
                foreach (var descendant in child.GetAllChildren())
                    yield return descendant;
            }
        }

        /// <summary>
        /// The spans default to 1, which SetProperties then skips, so a plain cell placement writes
        /// only Column and Row.
        /// </summary>
        public FrameworkElementLogical SetColumnRow(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            Column = column;
            Row = row;
            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
            return this;
        }
    }
}
