/*
 * Fluent helpers for building WPF Grid layouts in code. The Add* definition methods append rows or
 * columns and return the same Grid, so calls can be chained. Add, AddChild, AddTextBlock and
 * AddHorizontalStackPanel place an element in a cell by setting the Grid attached properties and
 * adding it to Children. Placing an element never creates definitions: AddMinimumRowsAndColumns
 * grows the grid to cover an index, and ClearAll resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public static class GridExtensions
    {
        /// <summary>
        /// Adds count identical columns with the given width and minimum width; a count of zero or
        /// less adds nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid AddColumns(this Grid grid, int count, GridLength width, double minWidth = 0)
        {
            for (int i = 0; i < count; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width, MinWidth = minWidth });
            }

            return grid;
        }

        /// <summary>
        /// Default ColumnDefinition is one star, so these columns share the width equally.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count)
        {
            for (int i = 0; i < count; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            return grid;
        }

        /// <summary>
        /// Row counterpart of AddColumns. For example, AddRows(2, new GridLength(1,
        /// GridUnitType.Star), 20) gives two rows that split the spare height equally but never
        /// shrink below 20 units.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid AddRows(this Grid grid, int count, GridLength height, double minHeight = 0)
        {
            for (int i = 0; i < count; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = height, MinHeight = minHeight });
            }

            return grid;
        }

        /// <summary>
        /// Auto rows size to their tallest child, so content stacks top to bottom at its natural
        /// height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid AddRowsAutoHeight(this Grid grid, int count)
        {
            for (int i = 0; i < count; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto});
            }

            return grid;
        }

        /// <summary>
        /// A default RowDefinition is one star, so with the default count of 1 this adds a single
        /// row that takes a share of the remaining height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid AddRows(this Grid grid, int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }

            return grid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid AddRowAutoHeight(this Grid grid)
        {
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            return grid;
        }

        /// <summary>
        /// The unit type decides how height is read. For Star it is the weight, so
        /// AddRow(GridUnitType.Star, 2) beside a 1* row gets two thirds of the spare height. For
        /// Pixel it is a fixed size, and with the default Auto the number has no effect on layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid AddRow(this Grid grid, GridUnitType gridUnitType = GridUnitType.Auto, int height = 1)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(height, gridUnitType) });
            return grid;
        }

        /// <summary>
        /// Column counterpart of AddRow; the same unit rules apply to width.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid AddColumn(this Grid grid, GridUnitType gridUnitType = GridUnitType.Auto, int width = 1)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(width, gridUnitType) });
            return grid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Grid Add(this Grid grid, UIElement el, int column, int row, double margin = 0, int columnSpan = 1, int rowSpan = 1)
        {
            // A null grid or element makes the call do nothing but still return grid, which lets
            // AddChild return the element without failing.
            if (grid != null && el != null)
            {
                // Column comes before row here, matching SetRowAndColumn; the cell is assigned
                // before the element joins Children.
                el.SetRowAndColumn(column, row).SetGridSpan(columnSpan, rowSpan);

                var frameworkElement = el as FrameworkElement;
                // Margin applies only to FrameworkElements, as a uniform Thickness on all four
                // sides. A margin that IsAlmostEqual treats as zero leaves any Margin the element
                // already has untouched.
                if (frameworkElement != null && !margin.IsAlmostEqual(0))
                {
                    frameworkElement.Margin = new Thickness(margin);
                }

                grid.Children.Add(el);
            }

            return grid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TextBlock AddTextBlock(this Grid grid, string text, FontOptions fontOptions, int column = 0,
            int row = 0, int columnSpan = 1, int rowSpan = 1)
        {
            // No margin argument is passed, so Add leaves the text block's Margin as it is.
            var tb = new TextBlock { Text = text }.WithFontOptions(fontOptions);
            return grid.AddChild(tb, column, row, columnSpan: columnSpan, rowSpan: rowSpan);
        }

        /// <summary>
        /// Returns the element itself, typed as passed, so the caller can keep configuring it;
        /// unlike Add, the grid drops out of the chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AddChild<T>(this Grid grid, T el, int column, int row = 0, double margin = 0, int columnSpan = 1, int rowSpan = 1) where T : UIElement
        {
            grid.Add(el, column, row, margin, columnSpan, rowSpan);
            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StackPanel AddHorizontalStackPanel(this Grid grid, int column, int row, int columnSpan = 1)
        {
            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            grid.AddChild(stackPanel, column, row, columnSpan: columnSpan);
            return stackPanel;
        }

        /// <summary>
        /// row and col are zero-based indices, so the grid is grown to index plus one definitions
        /// of the default one-star size: with 1 existing row, row = 2 adds two rows. Existing
        /// definitions are never removed or changed, and negative indices add nothing. The
        /// parameter order is row then column, the reverse of Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMinimumRowsAndColumns(this Grid grid, int row, int col)
        {
            while (grid.RowDefinitions.Count < row + 1)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }

            while (grid.ColumnDefinitions.Count < col + 1)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
        }

        /// <summary>
        /// Sets the Grid.Row and Grid.Column attached properties, which take effect only once the
        /// element is a child of a Grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UIElement SetRowAndColumn(this UIElement el, int col, int row)
        {
            Grid.SetRow(el, row);
            Grid.SetColumn(el, col);

            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UIElement SetGridSpan(this UIElement el, int columnSpan, int rowSpan = 1)
        {
            Grid.SetColumnSpan(el, columnSpan);
            Grid.SetRowSpan(el, rowSpan);

            return el;
        }

        /// <summary>
        /// Removes the children and every row and column definition, leaving an empty grid ready to
        /// be rebuilt with the Add methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearAll(this Grid grid)
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
        }

        /// <summary>
        /// UIElementCollection is only a non-generic IEnumerable, so Cast gives a typed sequence
        /// for LINQ. The sequence is lazy and reads Children when it is enumerated, not when this
        /// method is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<UIElement> ChildrenEnamerable(this Grid grid)
        {
            return grid.Children.Cast<UIElement>();
        }

        /// <summary>
        /// Both With methods change the definition in place and return it, so a minimum size can be
        /// set inline while the definition is being built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ColumnDefinition WithMinWidth(this ColumnDefinition columnDefinition, double minWidth)
        {
            columnDefinition.MinWidth = minWidth;
            return columnDefinition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RowDefinition WithMinHeight(this RowDefinition rowDefinition, double minHeight)
        {
            rowDefinition.MinHeight = minHeight;
            return rowDefinition;
        }
    }
}
