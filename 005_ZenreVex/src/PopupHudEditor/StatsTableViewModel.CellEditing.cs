/*
 * Implements the editing commands of the stats table view model: copying and pasting cell styles
 * and cell blocks through the shared Buffer, clearing cells, mass cloning, and inserting or
 * deleting rows and columns. Grid edits reshape the table in a fixed pattern inside an
 * UndoTransaction: change the row or column count, adjust the spans of merged cells that cross the
 * edited line, add or remove cells, then move the rest with ShiftCells. ShiftCells pushes an
 * inverse shift onto UndoRedoManager before it moves any cell. CopyCells stores cells relative to
 * the selection's top-left corner, and PasteCells places them relative to FocusedCell after making
 * room by inserting rows and growing the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>,
        IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, Common.IKeyboardScope
    {
        /// <summary>
        /// Reads a CellStyle from the shared Buffer, as stored by CopyStyleExecute, and applies it
        /// to every selected cell inside one UndoTransaction. When GetData yields null, no cell
        /// changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PasteStyleExecute()
        {
            using (var transaction = new UndoTransaction(UndoRedoManager, "PasteStyle"))
            {
                var style = Buffer.GetData<CellStyle>();
                if (style != null)
                {
                    // The buffer is the style source, so the focused cell takes the style too.
                    foreach (var cell in SelectedCells)
                    {
                        // CloneByProto runs once per cell, so each cell gets the result of its own
                        // call rather than one object shared by all.
                        cell.ApplyStyle(style.CloneByProto());
                    }
                }
            }
        }

        /// <summary>
        /// Stores a copy of the focused cell's style in the shared Buffer for PasteStyleExecute.
        /// FocusedCell must be set, because it is read here without a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyStyleExecute()
        {
            Buffer.SetData(new ObjectCopierProto().Clone(FocusedCell.GetStyle()));
        }

        /// <summary>
        /// Deletes the focused cell's column and moves focus to the cell now at the same position,
        /// which is the former right neighbour after the shift. When the last column was deleted no
        /// cell is there, so focus falls back one column left: deleting column 4 of columns 0 to 4
        /// focuses column 3 in the same row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteColumnExecute()
        {
            var column = this.FocusedCell.Column;
            var row = this.FocusedCell.Row;
            this.DeleteColumn(this.FocusedCell.Column);
            var newFocused = GetCell(column, row) ?? GetCell(column - 1, row);
            if (newFocused != null)
            {
                newFocused.IsFocused = true;
            }
        }

        /// <summary>
        /// Same as DeleteColumnExecute, for rows: focus goes to the row that moved up into the old
        /// index, or to the row above when the last row was removed. Nothing happens when no cell
        /// is focused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteRowExecute()
        {
            if (this.FocusedCell != null)
            {
                var column = this.FocusedCell.Column;
                var row = this.FocusedCell.Row;
                this.DeleteRow(this.FocusedCell.Row);
                var newFocusedModel = GetCell(column, row) ?? GetCell(column, row - 1);
                if (newFocusedModel != null)
                {
                    newFocusedModel.IsFocused = true;
                }
            }
        }

        /// <summary>
        /// Passes each selected filter id once to the mass-clone dialog service. A non-null result
        /// goes to MassCloneHelper inside one UndoTransaction, and a null result changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MassCloneExecute()
        {
            var result = Workflow.Get<IMassCloneDialogService>().ShowDialog(this.GetSelectedFilterIds().Distinct().ToList());
            if (result != null)
            {
                using (var transaction = new UndoTransaction(this.UndoRedoManager, "Mass Clone"))
                {
                    var helper = new MassCloneHelper();
                    helper.CloneSelectedCellsInserted(this, result);
                }
            }
        }

        /// <summary>
        /// Calls Clear(true) on each given cell under one UndoTransaction named Clear cells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCells(IEnumerable<StatsTableCellViewModel> cells)
        {
            using (new UndoTransaction(this.UndoRedoManager, "Clear cells"))
            {
                cells.ForEach(cell => cell.Clear(true));
            }
        }

        /// <summary>
        /// Example: cells at (3,2), (4,2) and (3,3) give minColumn 3 and minRow 2 and are stored at
        /// (0,0), (1,0) and (0,1). An empty list throws InvalidOperationException from Min before
        /// anything reaches the Buffer. The toCut flag and this table travel with the cells in
        /// CopyStatsTableCellsData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyCells(IList<StatsTableCellViewModel> cells, bool toCut = false)
        {
            // Cells are stored relative to the top-left corner of the selection, with the origin
            // kept, so a paste can place them relative to the focused cell. Copies of the models
            // are moved, so the table's own cells keep their places.
            var minColumn = cells.Min(x => x.Column);
            var minRow = cells.Min(x => x.Row);

            var tableCells = cells.Select(x => x.Model.CloneByProto()).ToList();
            tableCells.ForEach(x => x.Column -= minColumn);
            tableCells.ForEach(x => x.Row -= minRow);

            Buffer.SetData(new CopyStatsTableCellsData(tableCells, toCut, this, minColumn, minRow));
        }

        /// <summary>
        /// Places cells produced by CopyCells relative to the focused cell, inside one
        /// UndoTransaction. Rows are inserted where the target area has content, the grid is grown
        /// to fit, and then each cell replaces whatever it covers. An empty list throws from Max.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PasteCells(IList<StatsTableCell> cells)
        {
            using (new UndoTransaction(this.UndoRedoManager, "Paste cells"))
            {
                // Width and height come from the farthest span end: relative cells (0,0) with
                // ColumnSpan 3 and (1,1) give width 3 and height 2.
                var cellsWidth = cells.Max(x => x.Column + x.ColumnSpan);
                var cellsHeight = cells.Max(x => x.Row + x.RowSpan);

                var focusedCellColumn = this.FocusedCell.Column;
                var focusedCellRow = this.FocusedCell.Row;

                // cellsWidth is a count of columns, spans included. With cells at relative columns
                // 0..2 and focus at column 5, right is 7.
                var right = focusedCellColumn + cellsWidth - 1;
                var bottom = focusedCellRow + cellsHeight - 1;

                // Each row of the target band that IsCellsDefault reports as not default gets an
                // empty row inserted at its index, which pushes its content down one row. That
                // content then sits at the next index and is checked again. With focus row 2,
                // height 2 and content only in row 2, rows are inserted at 2 and again at 3,
                // leaving rows 2 and 3 empty and the old content at row 4. The row <= RowsCount
                // test keeps the call within the index limit that AddRow enforces.
                for (var row = focusedCellRow; row <= bottom; row++)
                {
                    if (!IsCellsDefault(focusedCellColumn, row, right, row) &&
                        row <= RowsCount)
                    {
                        this.AddRow(row);
                    }
                }

                // Rows are then added until index bottom exists: with 3 rows and bottom 4, two
                // rows are added. Columns grow the same way to reach right.
                while (bottom + 1 > this.RowsCount)
                {
                    this.AddRow(this.RowsCount - 1);
                }

                while (right + 1 > this.ColumnsCount)
                {
                    this.AddColumn(this.ColumnsCount - 1);
                }

                foreach (var tableCell in cells)
                {
                    // The view model wraps a CloneByProto result of the buffered cell, and its
                    // position is offset from relative to table coordinates.
                    var cellVm = new StatsTableCellViewModel(this, tableCell.CloneByProto(), UndoRedoManager, false);
                    cellVm.Column += focusedCellColumn;
                    cellVm.Row += focusedCellRow;

                    // A 1x1 cell replaces only the cell anchored at its own position. A wider cell
                    // removes every cell whose rectangle overlaps its own on both axes, using
                    // inclusive ranges: a pasted cell covering columns 5 to 6 in row 3 removes a
                    // cell at column 6 that spans rows 2 to 3.
                    if (cellVm.ColumnSpan == 1 && cellVm.RowSpan == 1)
                    {
                        this.RemoveCell(this.GetCell(cellVm.Column, cellVm.Row));
                    }
                    else
                    {
                        this.Cells.Where(
                            cell =>
                                AreRangesOverlapping(cell.Column, cell.Column + cell.ColumnSpan - 1,
                                    cellVm.Column,
                                    cellVm.Column + cellVm.ColumnSpan - 1)
                                &&
                                AreRangesOverlapping(cell.Row, cell.Row + cell.RowSpan - 1,
                                    cellVm.Row,
                                    cellVm.Row + cellVm.RowSpan - 1)).ToList().ForEach(RemoveCell);
                    }

                    this.AddCell(cellVm, true);
                }
            }
        }

        /// <summary>
        /// Inserts an empty column at index. Cells from index rightwards move one column, and each
        /// row then gets either a widened merged cell or a new empty text cell at index. Example: a
        /// cell at column 2 with ColumnSpan 2 widens to 3 when index is 3. When index is 4 its
        /// right edge ends there, so it is not widened and a new cell is added instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddColumn(int index)
        {
            var entity = new AddColumnEntity {index = index};
            using (var transaction = new UndoTransaction(this.UndoRedoManager, "Add column"))
            {
                SetColumnsCount(this.ColumnsCount + 1);
                // Cells anchored at index move right in this shift, so the span test below sees
                // only cells that start left of the new column.
                ShiftCells(entity.index, 0, 1, 0);
                // Same pattern as AddRow: cells spanning across the new column widen once, and
                // gaps get new empty text cells.
                var leftCells = this.Cells.Where(x => x.Column < entity.index && entity.index < x.Column + x.ColumnSpan).ToList();
                var mergedCells = new List<StatsTableCellViewModel>();
                // leftCells was built with ToList before the loop, so cells added here are never
                // searched. FirstOrDefault runs at once on each pass and reads the current
                // entity.i.
                for (entity.i = 0; entity.i < this.RowsCount; ++entity.i)
                {
                    var cell = leftCells.FirstOrDefault(x => x.Row <= entity.i && entity.i < x.Row + x.RowSpan);
                    if (cell != null && !mergedCells.Contains(cell))
                    {
                        cell.IncrementColumnSpan(1);
                        mergedCells.Add(cell);
                    }
                    else if (cell == null)
                    {
                        this.AddCell(
                            new StatsTableCellViewModel(this,
                                new StatsTableCell(entity.index, entity.i, new TextCellContent()),
                                UndoRedoManager, false), true);
                    }
                }
            }
        }

        /// <summary>
        /// Removes column index. Merged cells crossing it from the left lose one column, cells
        /// anchored in it are removed whole even when wide, and cells to its right move left.
        /// Example: a cell at column 1 with ColumnSpan 3 shrinks to span 2 when column 2 or 3 is
        /// deleted, and is removed when column 1 is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteColumn(int index)
        {
            var entity = new DeleteColumnEntity();
            entity.index = index;
            using (var transaction = new UndoTransaction(this.UndoRedoManager, "Delete column"))
            {
                this.SetColumnsCount(this.ColumnsCount - 1);

                this.GetWideCells().Where(x => x.Column < entity.index && entity.index < x.Column + x.ColumnSpan)
                    .ForEach(x => x.DecrementColumnSpan(1));

                // Registered after the span shrink so that undo, running in reverse, restores the
                // removed cells first and then widens spans. The undo test uses Column < index,
                // as a restored cell starting at the column comes back with its own span.
                this.UndoRedoManager.Push(tableViewModel => tableViewModel.GetWideCells().Where(x => x.Column < entity.index && entity.index < x.Column + x.ColumnSpan)
                    .ForEach(x => x.IncrementColumnSpan(1)), this, "");

                this.Cells.Where(x => x.Column == entity.index)
                    .ToList()
                    .ForEach(cell => this.RemoveCell(cell));

                // The shift starts at index + 1 and runs after removal, so no moved cell lands on
                // a cell still left in column index.
                this.ShiftCells(entity.index + 1, 0, -1, 0);
            }
        }

        /// <summary>
        /// Deletes several columns in one UndoTransaction. Indexes should be distinct: a duplicate
        /// is subtracted twice from the column count and shifted twice. An empty list throws from
        /// Max before the transaction opens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteColumns(List<int> indexes)
        {
            var entity = new DeleteColumnsEntity();
            entity.indexes = indexes;
            var count = entity.indexes.Count;
            entity.maxColumn = entity.indexes.Max();

            using (new UndoTransaction(UndoRedoManager, "Delete Columns"))
            {
                SetColumnsCount(ColumnsCount - count);

                // The cells of every deleted column are removed.
                Cells.Where(x => entity.indexes.Contains(x.Column))
                    .ToList()
                    .ForEach(RemoveCell);

                // Descending order matters to the spans and shifts below: each uses the original
                // index, so a later column goes first and its shift leaves the earlier indexes
                // in place.
                entity.indexes.SortBy(x => -x);

                var wideCells = GetWideCells();

                // Each decrement shortens the range tested for the next index. Example: a cell at
                // column 0 with ColumnSpan 3, deleting columns 1 and 2, goes from span 3 to 2 at
                // index 2 and from 2 to 1 at index 1. In ascending order the second test, 2 < 0 +
                // 2, would fail and leave span 2.
                foreach (var index in entity.indexes)
                {
                    wideCells.Where(x => x.Column < index && index < x.Column + x.ColumnSpan)
                        .ForEach(x => x.DecrementColumnSpan(1));
                }

                // Example with columns 0 to 4, deleting 1 and 3: the cells at 0, 2 and 4 remain.
                // Shifting from 4 moves column 4 to 3, then shifting from 2 moves columns 2 and 3
                // to 1 and 2.
                entity.indexes.ForEach(

                    index =>
                    {
                        ShiftCells(index + 1, 0, -1, 0);
                    });
            }
        }

        /// <summary>
        /// Inserts an empty row at index, mirroring AddColumn. index may equal RowsCount, which
        /// adds the row below the last one. A larger index throws InvalidOperationException before
        /// the transaction opens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRow(int index)
        {
            var entity = new AddRowEntity {index = index};
            if (entity.index > this.RowsCount)
            {
                throw new InvalidOperationException(string.Format("Trying to add row with {0} = {1} into table with RowCount = {2}", "index", entity.index, this.RowsCount));
            }

            using (var transaction = new UndoTransaction(this.UndoRedoManager, "Add row"))
            {
                this.SetRowsCount(this.RowsCount + 1);
                // Cells anchored at index move down, so a cell starting at index is not widened. A
                // cell at row 1 with RowSpan 2 widens to 3 when index is 2.
                ShiftCells(0, entity.index, 0, 1);
                // Cells whose span crosses the new row grow by it. Each merged cell grows only once,
                // even when it covers several columns of the row.
                var lowerCells = this.Cells.Where(x => x.Row < entity.index && entity.index < x.Row + x.RowSpan).ToList();
                var mergedCells = new List<StatsTableCellViewModel>();
                for (entity.i = 0; entity.i < this.ColumnsCount; ++entity.i)
                {
                    var cell = lowerCells.FirstOrDefault(x => x.Column <= entity.i && entity.i < x.Column + x.ColumnSpan);
                    if (cell != null && !mergedCells.Contains(cell))
                    {
                        cell.IncrementRowSpan(1);
                        mergedCells.Add(cell);
                    }
                    else if (cell == null)
                    {
                        this.AddCell(
                            new StatsTableCellViewModel(this,
                                new StatsTableCell(entity.i, entity.index, new TextCellContent()),
                                UndoRedoManager, false), true);
                    }
                }
            }
        }

        /// <summary>
        /// Removes row index the way DeleteColumn removes a column. Merged cells crossing it from
        /// above shrink by one row, cells anchored in it are removed, and the rows below move up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteRow(int index)
        {
            var entity = new DeleteRowEntity();
            entity.index = index;
            using (var transaction = new UndoTransaction(this.UndoRedoManager, "Delete row"))
            {
                this.SetRowsCount(this.RowsCount - 1);

                GetWideCells().Where(x => x.Row < entity.index && entity.index < x.Row + x.RowSpan)
                    .ForEach(x => x.DecrementRowSpan(1));

                // Undo widens spans with Row < index, matching DeleteColumn: a restored cell
                // starting at the row comes back with its own span.
                this.UndoRedoManager.Push(tableViewModel => tableViewModel.GetWideCells().Where(x => x.Row < entity.index && entity.index < x.Row + x.RowSpan)
                    .ForEach(x => x.IncrementRowSpan(1)), this, "");

                this.Cells.Where(x => x.Row == entity.index)
                    .ToList()
                    .ForEach(cell => this.RemoveCell(cell));

                this.ShiftCells(0, entity.index + 1, 0, -1);
            }
        }

        /// <summary>
        /// Row counterpart of DeleteColumns, with the same rules: indexes should be distinct and
        /// non-empty, spans shrink from the last index first, and each shift starts just below a
        /// deleted row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteRows(List<int> indexes)
        {
            var entity = new DeleteRowsEntity();
            entity.indexes = indexes;
            var count = entity.indexes.Count;
            entity.maxRow = entity.indexes.Max();

            using (new UndoTransaction(UndoRedoManager, "Delete Rows"))
            {
                SetRowsCount(RowsCount - count);

                // As in DeleteColumns, the cells of every deleted row are removed, and the rows
                // go from the last.
                Cells.Where(x => entity.indexes.Contains(x.Row))
                    .ToList()
                    .ForEach(RemoveCell);

                entity.indexes.SortBy(x => -x);

                var wideCells = GetWideCells();

                foreach (var index in entity.indexes)
                {
                    wideCells.Where(x => x.Row < index && index < x.Row + x.RowSpan)
                        .ForEach(x => x.DecrementRowSpan(1));
                }

                entity.indexes.ForEach(

                    index =>
                    {
                        ShiftCells(0, index + 1, 0, -1);
                    });
            }
        }

        /// <summary>
        /// Moves each cell whose anchor is at or beyond both startColumn and startRow by (dx, dy).
        /// This selects a quadrant rather than a single row or column, and spans are not changed.
        /// The inverse is pushed first and starts from the shifted position: ShiftCells(3, 0, 1, 0)
        /// is undone by ShiftCells(4, 0, -1, 0), which leaves alone any cell added at column 3
        /// since.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShiftCells(int startColumn, int startRow, int dx, int dy)
        {
            var entity = new ShiftCellsEntity { startColumn = startColumn };

            entity.dx = dx;
            entity.startRow = startRow;
            entity.dy = dy;

            this.UndoRedoManager.Push(tableViewModel => tableViewModel.ShiftCells(entity.startColumn + entity.dx,
                entity.startRow + entity.dy, -entity.dx, -entity.dy), this, "");

            foreach (var cell in Cells.Where(x => x.Column >= entity.startColumn &&
                                                  x.Row >= entity.startRow))
            {
                cell.Column += entity.dx;
                cell.Row += entity.dy;
            }
        }

        /// <summary>
        /// Holds the shift arguments captured by the undo lambda that ShiftCells pushes.
        /// </summary>
        private struct ShiftCellsEntity
        {
            public int startColumn;
            public int startRow;
            public int dx;
            public int dy;
        }

        /// <summary>
        /// Carries the deleted column index into the lambdas of DeleteColumn, including the undo
        /// lambda it pushes.
        /// </summary>
        private struct DeleteColumnEntity
        {
            public int index;
        }

        private struct DeleteColumnsEntity
        {
            public List<int> indexes;
            public int maxColumn;
        }

        /// <summary>
        /// The lambdas in AddColumn read index and the loop counter i. i changes on each pass, and
        /// each query that reads it is evaluated within that pass.
        /// </summary>
        private struct AddColumnEntity
        {
            public int index;
            public int i;
        }

        private struct DeleteRowEntity
        {
            public int index;
        }

        private struct DeleteRowsEntity
        {
            public List<int> indexes;
            public int maxRow;
        }

        private struct AddRowEntity
        {
            public int index;
            public int i;
        }
    }
}
