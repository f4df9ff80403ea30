using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

using Common;
using ZenreVex.DataView.HandsTabs;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для HandsDataGrid.xaml
    /// </summary>
    public partial class HandsDataGrid : UserControl
    {
        private bool _isLoadQueued;

        public HandsDataGrid()
        {
            InitializeComponent();
        }

        private void DataGridParent_DataContextChanged(object sender, DataTransferEventArgs e)
        {
            if (RootDataGrid.ItemsSource != null)
            {
                // Expects ItemsSource to be an ObservableCollection<HandInTabsData>.
                RootDataGrid.ItemsSource.Cast<ObservableCollection<HandInTabsData>>().CollectionChanged += OnCollectionChanged;
                LoadMoreIfLazy();
            }
        }

        /// <summary>
        /// Loads the next page of a tab's hands when the grid is scrolled into its last screen. The
        /// page loads after the layout pass, one at a time: adding rows lays the grid out again and
        /// raises this again, which asks for the page after it while the grid is not yet filled.
        /// </summary>
        private void RootDataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_isLoadQueued || e.VerticalOffset + e.ViewportHeight * 2 < e.ExtentHeight)
                return;

            _isLoadQueued = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _isLoadQueued = false;
                LoadMoreIfLazy();
            }), DispatcherPriority.Background);
        }

        private void LoadMoreIfLazy()
        {
            if (RootDataGrid.ItemsSource is HandsInTabLazyCollection lazy && lazy.HasMoreItems)
                lazy.LoadNext();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Setting the first column to zero, forcing layout and then restoring star width makes
            // it re-measure to the changed rows. At least one column must exist.
            RootDataGrid.Columns[0].Width = 0;

            RootDataGrid.UpdateLayout();

            RootDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

    }
}
