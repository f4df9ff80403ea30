/*
 * Holds a column's width, minimum width and sizing unit as plain fields, and turns them into a WPF
 * ColumnDefinition on demand.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class ColumnDefinitionLogical
    {
        public double Width;
        public double MinWidth;
        public GridUnitType GridUnitType;

        public ColumnDefinition ToColumnDefinition()
        {
            return new ColumnDefinition {Width = new GridLength(Width, GridUnitType), MinWidth = MinWidth};
        }
    }
}
