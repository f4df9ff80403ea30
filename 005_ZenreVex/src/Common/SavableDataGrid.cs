/*
 * A DataGrid that keeps a two-way bindable ColumnInfo collection in step with its columns' sort
 * direction, display order and width, and restores those settings whenever the collection is
 * replaced. Columns are matched to saved entries by the attached ColumnInfoId string. Once loaded,
 * the grid listens to each column's SortDirection and Width. Reorders and sort changes rebuild the
 * whole collection at once, while width changes only set sortDirectionChanged, which the next left
 * mouse button release acts on. Assigning ColumnInfo from outside clears the item sorts and runs
 * ColumnInfo.Apply per entry, and suppressColumnInfoChanged stops the grid's own snapshots from
 * being applied back.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ProtoBuf;

namespace ZenreVex.Common
{
    public class SavableDataGrid : DataGrid
    {
        /// <summary>
        /// Attached string set on each column; BindDataGridFromModel finds the column for a saved
        /// entry by comparing its ColumnId with this value.
        /// </summary>
        public static readonly DependencyProperty ColumnInfoIdProperty =
            DependencyProperty.RegisterAttached("ColumnInfoId", typeof(String), typeof(SavableDataGrid),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Binds two-way by default so each snapshot the grid writes flows back to the bound
        /// source; the callback runs on every new assignment.
        /// </summary>
        public static readonly DependencyProperty ColumnInfoProperty =
            DependencyProperty.Register("ColumnInfo", typeof(ObservableCollection<ColumnInfo>),
                                        typeof(SavableDataGrid),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      ColumnInfoChangedCallback));

        /// <summary>
        /// Set by the Width change handler, not only by sort changes; cleared and turned into one
        /// snapshot on the next left mouse button release.
        /// </summary>
        bool sortDirectionChanged;

        /// <summary>
        /// True only for the duration of UpdateColumnInfo's assignment, so the change callback does
        /// not reapply the grid's own snapshot to its columns.
        /// </summary>
        bool suppressColumnInfoChanged;

        public static string GetColumnInfoId(DependencyObject obj)
        {
            return (String) obj.GetValue(ColumnInfoIdProperty);
        }

        public static void SetColumnInfoId(DependencyObject obj, string value)
        {
            obj.SetValue(ColumnInfoIdProperty, value);
        }

        public ObservableCollection<ColumnInfo> ColumnInfo
        {
            get => (ObservableCollection<ColumnInfo>) GetValue(ColumnInfoProperty);
            set => SetValue(ColumnInfoProperty, value);
        }

        protected override void OnInitialized(EventArgs e)
        {
            // SortDirection and Width on a column have no change events, so
            // DependencyPropertyDescriptor value-change subscriptions are used to observe them.
            var sortDirectionPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.SortDirectionProperty, typeof(DataGridColumn));

            var sortDirectionChangedHandler = new EventHandler((x, y) => UpdateColumnInfo());

            var widthPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));

            var widthPropertyChangedHandler = new EventHandler((x, y) => sortDirectionChanged = true);

            // Only the columns present when the grid loads are observed.
            Loaded += (x, y) =>
            {
                foreach (var col in Columns)
                {
                    sortDirectionPropertyDescriptor.AddValueChanged(col, sortDirectionChangedHandler);
                    widthPropertyDescriptor.AddValueChanged(col, widthPropertyChangedHandler);
                }
            };

            // AddValueChanged keeps references to the handlers, so they are removed again when the
            // grid unloads.
            Unloaded += (x, y) =>
            {
                foreach (var col in Columns)
                {
                    sortDirectionPropertyDescriptor.RemoveValueChanged(col, sortDirectionChangedHandler);
                    widthPropertyDescriptor.RemoveValueChanged(col, widthPropertyChangedHandler);
                }
            };

            base.OnInitialized(e);
        }

        static void ColumnInfoChangedCallback(DependencyObject a, DependencyPropertyChangedEventArgs c)
        {
            var grid = (SavableDataGrid) a;
            if (grid.suppressColumnInfoChanged)
                return;

            grid.BindDataGridFromModel();
        }

        /// <summary>
        /// Builds a new collection in Columns order rather than editing the old one; the new
        /// instance is what raises the property change and reaches the binding.
        /// </summary>
        void UpdateColumnInfo()
        {
            suppressColumnInfoChanged = true;
            ColumnInfo =
                new ObservableCollection<ColumnInfo>(Columns.Select(x => new ColumnInfo(x)));
            suppressColumnInfoChanged = false;
        }
        
        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            UpdateColumnInfo();
            base.OnColumnReordered(e);
        }

        /// <summary>
        /// A column resize changes Width many times while the mouse is dragged; acting on the flag
        /// at button release yields one snapshot per resize.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (sortDirectionChanged)
            {
                sortDirectionChanged = false;
                UpdateColumnInfo();
            }

            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Sorts are cleared before the null check, so assigning null leaves the grid unsorted with
        /// columns otherwise unchanged.
        /// </summary>
        void BindDataGridFromModel()
        {
            Items.SortDescriptions.Clear();

            if (ColumnInfo == null)
                return;

            foreach (var x in ColumnInfo)
            {
                var column = x;

                // Entries whose id matches no column are skipped; if two columns share an id, only
                // the first gets the entry.
                var col = Columns.FirstOrDefault(y => column.ColumnId.Equals(GetColumnInfoId(y)));
                if (col == null)
                    continue;

                // Items.SortDescriptions is passed so Apply can add a sort for each sorted
                // column as well as setting its SortDirection.
                column.Apply(col, Columns.Count, Items.SortDescriptions);
            }
        }
    }

    [ProtoContract]
    public partial class ColumnInfo
    {
        /// <summary>
        /// Protobuf member numbers identify the fields in stored data, so renumbering them stops
        /// earlier saved data from reading back into the same fields.
        /// </summary>
        [ProtoMember(1)]
        public String ColumnId;

        /// <summary>
        /// Null means the column is not sorted.
        /// </summary>
        [ProtoMember(2)]
        public ListSortDirection? SortDirection;

        [ProtoMember(3)]
        public int DisplayIndex;

        /// <summary>
        /// Width is kept as value plus unit so it can be rebuilt exactly, e.g. a 2* column is
        /// stored as 2 with Star.
        /// </summary>
        [ProtoMember(4)]
        public Double WidthValue;

        [ProtoMember(5)]
        public DataGridLengthUnitType WidthType;

        /// <summary>
        /// Parameterless constructor for protobuf-net to create instances with when reading.
        /// </summary>
        public ColumnInfo()
        {
        }

        /// <summary>
        /// Takes the column's id (SavableDataGrid.ColumnInfoId), sort direction, position and
        /// width.
        /// </summary>
        public ColumnInfo(DataGridColumn column)
        {
            ColumnId = SavableDataGrid.GetColumnInfoId(column);
            SortDirection = column.SortDirection;
            DisplayIndex = column.DisplayIndex;
            WidthValue = column.Width.Value;
            WidthType = column.Width.UnitType;
        }

        /// <summary>
        /// Each setting is applied only if the user is allowed to change it on that column; sort
        /// descriptions are added in the order Apply is called, which is the order of the
        /// ColumnInfo entries.
        /// </summary>
        public void Apply(DataGridColumn column, int gridColumnCount, SortDescriptionCollection sortDescriptions)
        {
            if (column.CanUserResize)
                column.Width = new DataGridLength(WidthValue, WidthType);
            if (column.CanUserSort)
            {
                column.SortDirection = SortDirection;
                if (SortDirection.HasValue)
                    sortDescriptions.Add(new SortDescription(column.SortMemberPath, SortDirection.Value));
            }
            if (column.DisplayIndex != DisplayIndex && column.CanUserReorder)
            {
                // A saved index beyond the current column count is clamped to the last position,
                // e.g. DisplayIndex 7 with 5 columns becomes 4; with no columns the limit is 0.
                var maxIndex = gridColumnCount == 0 ? 0 : gridColumnCount - 1;
                column.DisplayIndex = DisplayIndex <= maxIndex ? DisplayIndex : maxIndex;
            }
        }
    }
}
