/*
 * Keeps a WPF Grid's column and row definitions in step with two integer properties, ColumnCount
 * and RowCount. Setting either property runs its static change callback. The callback compares the
 * new value with the live definitions count, appends Auto-sized definitions when there are too few
 * and removes them from the front when there are too many. Because it works from the current
 * collection count, definitions added elsewhere are counted as well.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Common
{
    public class DynamicGrid : Grid
    {
        /// <summary>
        /// Registered with a default of 0. The callback runs only when the value actually changes,
        /// so setting 0 on a fresh grid adds or removes nothing.
        /// </summary>
        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register("ColumnCount", typeof(int), typeof(DynamicGrid), new FrameworkPropertyMetadata(0, OnColumnCountPropertyChanged));
        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(DynamicGrid), new UIPropertyMetadata(0, OnRowCountPropertyChanged));

        public int ColumnCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (int)GetValue(ColumnCountProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(ColumnCountProperty, value);
            }
        }

        public int RowCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (int)GetValue(RowCountProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(RowCountProperty, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void OnColumnCountPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            Grid grid = source as Grid;
            // A positive result means definitions are missing, and zero or negative means surplus.
            // For example, with 3 columns a new value of 5 gives 2, so two Auto columns are
            // appended; a new value of 1 gives -2, so the first two columns are removed.
            int columnDefinitionsToAdd = (int)e.NewValue - grid.ColumnDefinitions.Count;
            if (columnDefinitionsToAdd > 0)
            {
                for (int i = 0; i < columnDefinitionsToAdd; i++)
                {
                    ColumnDefinition colDefn = new ColumnDefinition();
                    // Auto width sizes each new column to its widest child.
                    colDefn.Width = GridLength.Auto;
                    grid.ColumnDefinitions.Add(colDefn);
                }
            }
            else
            {
                for (int i = 0; i < Math.Abs(columnDefinitionsToAdd); i++)
                {
                    // Removing index 0 drops the leftmost columns. Children keep their Grid.Column
                    // values, so they end up in different columns than before.
                    grid.ColumnDefinitions.RemoveAt(0);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void OnRowCountPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            Grid grid = source as Grid;
            // Same rule as for columns: the gap between the requested and current row count
            // decides whether Auto rows are appended or the topmost rows removed.
            int rowDefinitionsToAdd = (int)e.NewValue - grid.RowDefinitions.Count;
            if (rowDefinitionsToAdd > 0)
            {
                for (int i = 0; i < rowDefinitionsToAdd; i++)
                {
                    RowDefinition rowDefn = new RowDefinition();
                    rowDefn.Height = GridLength.Auto;
                    grid.RowDefinitions.Add(rowDefn);
                }
            }
            else
            {
                for (int i = 0; i < Math.Abs(rowDefinitionsToAdd); i++)
                {
                    grid.RowDefinitions.RemoveAt(0);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnColumnsCountsChanged()
        {
        }
    }
}
