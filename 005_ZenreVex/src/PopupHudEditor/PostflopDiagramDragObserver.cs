using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Resizes a postflop diagram inside its table: while dragging, the cells the resized area
    /// touches are highlighted; on release the diagram's cell is split up and the diagram is put
    /// into one cell merged from the touched cells.
    /// </summary>
    public class PostflopDiagramDragObserver : IDragObserver
    {
        private readonly PostflopDiagramCellContentViewModel diagram;

        public PostflopDiagramDragObserver(PostflopDiagramCellContentViewModel diagram)
        {
            this.diagram = diagram;
        }

        public void OnDragStarted()
        {
        }

        public void OnDragDelta()
        {
            var cells = GetCoveredCells();
            if (cells.Count == 0)
                return;

            var table = diagram.ParentCell.ParentTable;
            var cellBounds = table.GetCellBounds(diagram.ParentCell);
            var union = cells.Select(table.GetCellBounds).Aggregate(Rect.Union);
            diagram.HighlightingRectBounds = new RectViewModel(new Rect(union.X - cellBounds.X, union.Y - cellBounds.Y, union.Width, union.Height));
        }

        public void OnDragCompleted()
        {
            var cells = GetCoveredCells();
            if (cells.Count == 0)
                return;

            var cell = diagram.ParentCell;
            var table = cell.ParentTable;
            int minColumn = cells.Min(x => x.Column);
            int minRow = cells.Min(x => x.Row);
            int maxColumn = cells.Max(x => x.Column + x.ColumnSpan - 1);
            int maxRow = cells.Max(x => x.Row + x.RowSpan - 1);

            var dragInfo = new PostflopDiagramDragInfo
            {
                Diagram = diagram.GetModel(new PostflopDiagramCellContent()),
                DropColumn = minColumn,
                DropRow = minRow,
                Columns = maxColumn - minColumn + 1,
                Rows = maxRow - minRow + 1
            };

            using (new UndoTransaction(table.UndoRedoManager, "PostflopDiagram.Resize"))
            {
                table.UnmergeCells(new List<StatsTableCellViewModel> { cell });
                cell.Clear(true);
                table.Receive(dragInfo);
            }
        }

        /// <summary>
        /// Cells of the table touched by the diagram's resized area.
        /// </summary>
        private List<StatsTableCellViewModel> GetCoveredCells()
        {
            var cell = diagram.ParentCell;
            var bounds = diagram.ResizingContainerBounds;
            if (cell == null || bounds == null || bounds.Width <= 0 || bounds.Height <= 0)
                return new List<StatsTableCellViewModel>();

            var table = cell.ParentTable;
            var cellBounds = table.GetCellBounds(cell);
            var area = new Rect(cellBounds.X + bounds.X, cellBounds.Y + bounds.Y, bounds.Width, bounds.Height);
            return table.GetCellsIntersectingWith(area).ToList();
        }
    }
}
