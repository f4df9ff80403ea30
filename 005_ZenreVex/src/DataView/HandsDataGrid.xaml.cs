using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для HandsDataGrid.xaml
    /// </summary>
    public partial class HandsDataGrid : UserControl
    {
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
            }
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
