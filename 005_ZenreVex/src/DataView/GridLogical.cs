/*
 * Describes a WPF Grid as a logical node: lists of column and row definitions that are turned into
 * a Grid, with child views added to and removed from its Children. Columns and Rows start null
 * here. They must be assigned before AddColumns, AddRows or GetRootView is called, or those calls
 * throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class GridLogical : FrameworkElementLogical
    {
        public List<ColumnDefinitionLogical> Columns;
        public List<RowDefinitionLogical> Rows;

        /// <summary>
        /// Appends count identical columns with the given minimum width; a count of zero or less
        /// adds nothing.
        /// </summary>
        public void AddColumns(int count, double minWidth = 0d)
        {
            for (int i = 0; i < count; i++)
                Columns.Add(new ColumnDefinitionLogical { MinWidth = minWidth });
        }

        public void AddRows(int count, double minHeight = 0d)
        {
            for (int i = 0; i < count; i++)
                Rows.Add(new RowDefinitionLogical { MinHeight = minHeight });
        }

        public override FrameworkElement GetRootView()
        {
            var grid = new Grid();
            // Definitions are added in list order, so a list index matches the Column or Row
            // number used by child nodes.
            Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition()));
            Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition()));
            return grid;
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as Grid).Children.Add(child);
        }

        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as Grid).Children.Remove(child);
        }

        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            // Cast throws if the Grid holds a child that is not a FrameworkElement.
            return (rootView as Grid).Children.Cast<FrameworkElement>();
        }
    }
}
