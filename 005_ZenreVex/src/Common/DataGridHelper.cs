/*
 * Attached properties that let a DataGrid take its columns from a bound ObservableCollection, send
 * header-click sorting through an ICustomSorter on a ListCollectionView, and mark the column whose
 * ColumnId matches SortingColumnId as sorted descending. Changes to the bound column collection
 * are copied into DataGrid.Columns as its CollectionChanged events arrive. Custom sorting runs
 * only when AllowCustomSort is true on the grid and the clicked column has a CustomSorter. The
 * first time SortingColumnId is set on a grid, the grid's ItemsSource changes are hooked, so the
 * chosen sort is applied again whenever the source is replaced.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.Common
{
    using System.Collections.ObjectModel;

    public class DataGridHelper
    {
        /// <summary>
        /// Each newly assigned collection rebuilds the grid's columns and gets a handler that keeps
        /// the grid in step with the collection's later changes.
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty = DependencyProperty.RegisterAttached(
            "BindableColumns",
            typeof(ObservableCollection<DataGridColumn>),
            typeof(DataGridHelper),
            new UIPropertyMetadata(new ObservableCollection<DataGridColumn>(), (a, c) => {
                DataGrid dataGrid = a as DataGrid;

                ObservableCollection<DataGridColumn> newValue = c.NewValue as ObservableCollection<DataGridColumn>;
                // The grid is cleared before copying so that it holds only the new collection's
                // columns, in the collection's order, and a null value leaves the grid with no
                // columns.
                dataGrid.Columns.Clear();
                if (newValue == null)
                    return;

                foreach (DataGridColumn column in newValue)
                    dataGrid.Columns.Add(column);

                newValue.CollectionChanged += (sender, e2) => {
                    NotifyCollectionChangedEventArgs eventArgs = e2;
                    // A Reset empties the grid and refills it only from the event's NewItems; when
                    // NewItems is null, the grid stays empty until later Add events arrive.
                    if (eventArgs.Action == NotifyCollectionChangedAction.Reset)
                    {
                        dataGrid.Columns.Clear();
                        if (eventArgs.NewItems != null)
                        {
                            foreach (DataGridColumn column in eventArgs.NewItems)
                                dataGrid.Columns.Add(column);
                        }
                    }
                    else
                    {
                        if (eventArgs.Action == NotifyCollectionChangedAction.Add)
                        {
                            foreach (DataGridColumn column in eventArgs.NewItems)
                                dataGrid.Columns.Add(column);
                        }
                        else
                        {
                            // A Move shifts one column using the old and new indexes the
                            // collection reports, so the grid's column order must match the
                            // collection's order.
                            if (eventArgs.Action == NotifyCollectionChangedAction.Move)
                                dataGrid.Columns.Move(eventArgs.OldStartingIndex, eventArgs.NewStartingIndex);
                            else
                            {
                                if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
                                {
                                    foreach (DataGridColumn column in eventArgs.OldItems)
                                        dataGrid.Columns.Remove(column);
                                }
                                else
                                {
                                    // A Replace puts only the first new item into the slot at
                                    // NewStartingIndex; for example, replacing index 2 puts
                                    // NewItems[0] at grid column 2.
                                    if (eventArgs.Action == NotifyCollectionChangedAction.Replace)
                                        dataGrid.Columns[eventArgs.NewStartingIndex] = eventArgs.NewItems[0] as DataGridColumn;
                                }
                            }
                        }
                    }
                };
            }));

        public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
        {
            return (ObservableCollection<DataGridColumn>) element.GetValue(BindableColumnsProperty);
        }

        public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
        {
            element.SetValue(BindableColumnsProperty, value);
        }

        public static readonly DependencyProperty CustomSorterProperty = DependencyProperty.RegisterAttached(
            "CustomSorter",
            typeof(ICustomSorter),
            typeof(DataGridHelper));

        public static ICustomSorter GetCustomSorter(DataGridColumn gridColumn)
        {
            return (ICustomSorter)gridColumn.GetValue(CustomSorterProperty);
        }

        public static void SetCustomSorter(DataGridColumn gridColumn, ICustomSorter value)
        {
            gridColumn.SetValue(CustomSorterProperty, value);
        }

        public static readonly DependencyProperty AllowCustomSortProperty = DependencyProperty.RegisterAttached(
            "AllowCustomSort",
            typeof(bool),
            typeof(DataGridHelper),
            new UIPropertyMetadata(false, (a, c) =>
            {
                DataGrid grid = a as DataGrid;
                if (grid == null)
                    return;

                // The handler is added only on a false-to-true change and removed otherwise, so it
                // is attached at most once per grid; removing a handler that was never added has
                // no effect.
                bool oldValue = (bool)c.OldValue;
                bool newValue = (bool)c.NewValue;

                if (!oldValue && newValue)
                    grid.Sorting += AssignCustomSort;
                else
                    grid.Sorting -= AssignCustomSort;
            }));

        public static bool GetAllowCustomSort(DataGrid grid)
        {
            return (bool)grid.GetValue(AllowCustomSortProperty);
        }

        public static void SetAllowCustomSort(DataGrid grid, bool value)
        {
            grid.SetValue(AllowCustomSortProperty, value);
        }

        /// <summary>
        /// Replaces the grid's built-in sort for a clicked column that has a CustomSorter; a column
        /// without one falls through to the default sorting.
        /// </summary>
        private static void AssignCustomSort(object sender, DataGridSortingEventArgs e)
        { 
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null || !GetAllowCustomSort(dataGrid))
                return;

            ListCollectionView view = dataGrid.ItemsSource as ListCollectionView;

            // Throws when custom sort is enabled but the items are not a ListCollectionView,
            // because CustomSort is available only on that view type.
            if (view == null)
                throw new Exception("The DataGrid's ItemsSource property must be of type, ListCollectionView");

            ICustomSorter sorter = GetCustomSorter(e.Column);

            if (sorter == null)
                return;

            // Marking the event handled stops the DataGrid from applying its own SortDescriptions
            // for this click.
            e.Handled = true;

            // Toggles the direction: an unsorted or descending column becomes ascending, and an
            // ascending column becomes descending.
            ListSortDirection newSortDirection = (e.Column.SortDirection == null || e.Column.SortDirection == ListSortDirection.Descending) ?
                ListSortDirection.Ascending :
                ListSortDirection.Descending;


            // The sorter is given its direction before it is assigned, because assigning
            // CustomSort makes the view re-sort at once with it.
            e.Column.SortDirection = sorter.SortDirection = newSortDirection;
            view.CustomSort = sorter;   
        }

        /// <summary>
        /// ColumnId tags a column with a string so that SortingColumnId can select it.
        /// </summary>
        public static readonly DependencyProperty ColumnIdProperty = DependencyProperty.RegisterAttached(
            "ColumnId",
            typeof(string),
            typeof(DataGridHelper),
            new PropertyMetadata(null)
        );

        public static string GetColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(ColumnIdProperty);
        }

        public static void SetColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(ColumnIdProperty, value);
        }


        /// <summary>
        /// When this is set on a DataGrid, the column whose ColumnId equals the value is shown as
        /// sorted descending.
        /// </summary>
        public static readonly DependencyProperty SortingColumnIdProperty = DependencyProperty.RegisterAttached(
            "SortingColumnId",
            typeof(string),
            typeof(DataGridHelper),
            new FrameworkPropertyMetadata(null, OnSortingColumnIdChanged)
        );

        public static string GetSortingColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(SortingColumnIdProperty);
        }

        public static void SetSortingColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(SortingColumnIdProperty, value);
        }

        //SubscribedOnItemsChanged

        public static readonly DependencyProperty SubscribedOnItemsChangedProperty = DependencyProperty.RegisterAttached(
            "SubscribedOnItemsChanged",
            typeof(bool),
            typeof(DataGridHelper),
            new PropertyMetadata(false)
        );

        public static bool GetSubscribedOnItemsChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedOnItemsChangedProperty);
        }

        public static void SetSubscribedOnItemsChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedOnItemsChangedProperty, value);
        }

        /// <summary>
        /// When false, SetSorting shows only the descending arrow and adds no SortDescription, so
        /// the view does not reorder the items; the default is true.
        /// </summary>
        public static readonly DependencyProperty ToSortInUIThreadProperty = DependencyProperty.RegisterAttached(
            "ToSortInUIThread",
            typeof(bool),
            typeof(DataGridHelper),
            new PropertyMetadata(true)
        );


        public static bool GetToSortInUIThread(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToSortInUIThreadProperty);
        }

        public static void SetToSortInUIThread(DependencyObject obj, bool value)
        {
            obj.SetValue(ToSortInUIThreadProperty, value);
        }

        private static void OnSortingColumnIdChanged(
            DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DataGrid dataGrid = (DataGrid)obj;

            // The flag makes the ItemsSource hookup happen once per grid, however often
            // SortingColumnId changes.
            if (!GetSubscribedOnItemsChanged(dataGrid))
            {
                var dpd = DependencyPropertyDescriptor
                    .FromProperty(ItemsControl.ItemsSourceProperty, typeof(ItemsControl));

                dpd?.AddValueChanged(dataGrid, OnItemsSourceChanged);
                // On Loaded the handler is removed before it is added again, so a grid that loads
                // again after Unloaded gets the handler back without holding it twice.
                dataGrid.Loaded += (sender3, e3) =>
                {
                    dpd?.RemoveValueChanged(dataGrid, OnItemsSourceChanged);
                    dpd?.AddValueChanged(dataGrid, OnItemsSourceChanged);
                };
                dataGrid.Unloaded += (sender3, e3) => dpd?.RemoveValueChanged(dataGrid, OnItemsSourceChanged);

                SetSubscribedOnItemsChanged(dataGrid, true);
            }

            // Only a real change of the id re-sorts here; a replaced ItemsSource is re-sorted
            // through OnItemsSourceChanged.
            if (args.OldValue != args.NewValue)
                SetSorting(dataGrid, (string)args.NewValue);
        }

        private static void OnItemsSourceChanged(object sender2, EventArgs eventArgs)
        {
            DataGrid grid2 = (DataGrid)sender2;
            // Applies the stored sorting id again after the grid's ItemsSource changes, and does
            // nothing while no id is set.
            if (GetSortingColumnId(grid2) != null)
                SetSorting(grid2, GetSortingColumnId(grid2));
        }

        private static void SetSorting(DataGrid dataGrid, string newId)
        {
            // Clearing first drops any earlier sort, so only the columns matching newId can sort
            // the items.
            dataGrid.Items.SortDescriptions.Clear();

            foreach (DataGridColumn dataGridColumn in dataGrid.Columns)
            {
                // A column whose ColumnId differs loses its arrow, and a null newId matches every
                // column with no ColumnId; each matching column sorts descending by its
                // SortMemberPath, so two columns sharing an id add two sort keys in column order.
                if (GetColumnId(dataGridColumn) != newId)
                    dataGridColumn.SortDirection = null;
                else
                {
                    if (GetToSortInUIThread(dataGrid))
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(dataGridColumn.SortMemberPath, ListSortDirection.Descending));
                        
                    dataGridColumn.SortDirection = ListSortDirection.Descending;
                }
            }
        }
    }
}
