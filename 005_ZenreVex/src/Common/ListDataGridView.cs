/*
 * A templated control whose dependency properties carry a title, add-button label, column set,
 * minimum height and display switches for its template to bind to. It reaches the grid inside the
 * template through the part named PART_DataGrid. DataGridColumnsCollection supplies the observable
 * column list used as the Columns value. The code here only stores these settings and reads none
 * of them itself.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A non-generic subclass gives Columns a concrete type that markup can create directly.
    /// </summary>
    public class DataGridColumnsCollection : System.Collections.ObjectModel.ObservableCollection<DataGridColumn>
    {
    }

    public class ListDataGridView : Control
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ListDataGridView), new PropertyMetadata(null));

        public static readonly DependencyProperty AddButtonNameProperty = DependencyProperty.Register("AddButtonName", typeof(string), typeof(ListDataGridView), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null, so each control needs its own collection assigned. A non-null default
        /// here would be a single instance shared by every control.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(DataGridColumnsCollection), typeof(ListDataGridView), new PropertyMetadata(null));

        /// <summary>
        /// This and the next three switches (read-only, hiding columns when empty, showing the add
        /// button) all default to true.
        /// </summary>
        public static readonly DependencyProperty CanUserSortColumnsProperty =
            DependencyProperty.Register("CanUserSortColumns", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));

        public static readonly DependencyProperty HideColumnsIfItemsEmptyProperty =
            DependencyProperty.Register("HideColumnsIfItemsEmpty", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowAddButtonProperty =
            DependencyProperty.Register("ShowAddButton", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to 0.0, so unless a value is set the grid has no minimum height.
        /// </summary>
        public static readonly DependencyProperty GridMinHeightProperty =
            DependencyProperty.Register("GridMinHeight", typeof(double), typeof(ListDataGridView), new PropertyMetadata(0.0));

        private bool isAddingCommited;

        public DataGrid DataGrid
        {
            // Resolved from the applied template on each read. It returns null before the template
            // is applied, or when the template lacks a DataGrid named PART_DataGrid, so callers
            // must check for null.
            get { return this.GetTemplateChild("PART_DataGrid") as DataGrid; }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set { SetValue(TitleProperty, value); }
        }

        public string AddButtonName
        {
            get { return (string)GetValue(AddButtonNameProperty); }
            set { SetValue(AddButtonNameProperty, value); }
        }

        public DataGridColumnsCollection Columns
        {
            get { return (DataGridColumnsCollection)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public bool CanUserSortColumns
        {
            get { return (bool)GetValue(CanUserSortColumnsProperty); }
            set { SetValue(CanUserSortColumnsProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool HideColumnsIfItemsEmpty
        {
            get { return (bool)GetValue(HideColumnsIfItemsEmptyProperty); }
            set { SetValue(HideColumnsIfItemsEmptyProperty, value); }
        }

        public bool ShowAddButton
        {
            get { return (bool)GetValue(ShowAddButtonProperty); }
            set { SetValue(ShowAddButtonProperty, value); }
        }

        public double GridMinHeight
        {
            get { return (double)GetValue(GridMinHeightProperty); }
            set { SetValue(GridMinHeightProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // No template part is cached here, so DataGrid looks the part up each time it is read.
            base.OnApplyTemplate();
        }
    }
}
