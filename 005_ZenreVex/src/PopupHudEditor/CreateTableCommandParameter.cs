using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Where a new stats table goes on a stat page and how many columns and rows it has.
    /// </summary>
    public class CreateTableCommandParameter
    {
        public CreateTableCommandParameter(double x, double y, int columns, int rows)
        {
            Point = new Point(x, y);
            TableSize = new TableSize { Columns = columns, Rows = rows };
        }

        public Point Point { get; }

        public TableSize TableSize { get; }
    }
}
