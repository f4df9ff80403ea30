/*
 * Handles a stats table's cell layout, selection and postflop-diagram drops. Column widths and row
 * heights come from the measured sizes of the cells that start in each column or row, and bounds
 * and hit tests are built on them. Cell focus and selection events keep SelectedCells,
 * FocusedCell, AlignmentDialog, the selection borders and the display-options marker in step.
 * During a drag, OnDragOver keeps a list of highlighted cells, and Receive later clears it, grows
 * the table if needed and merges the target cells under one undo transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Template = ZenreVex.Model.Template<ZenreVex.Common.BorderOptions>;

namespace ZenreVex.PopupHudEditor {
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope {
        public void UpdateDisplayOptionsMarkerOnSelection() {
            if (SelectedCells.Count < 1) {
                return;
            }

            // Selections of 100 cells or more get no marker update.
            if (SelectedCells.Count >= 100) {
                return;
            }

            // Sets IsSelected on every cell already in SelectedCells, so the cell flags agree with
            // the list before the marker is decided.
            setSelected(SelectedCells);
            var firstOptions = SelectedCells[0].DisplayOptions.GetModel();

            // The marker goes on the top-right selected cell only when the first cell's options
            // are not the default and no selected cell's DisplayOptions equals that model.
            if (!firstOptions.IsDefault() && !SelectedCells.Any(c => c.DisplayOptions.Equals(firstOptions))) {
                GetTopRightCell(SelectedCells).IsDisplayOptionsMarkerShown = true;
            }
        }

        public void UpdateSelectionBorders() {
            // Column-major map of visible selected cells. Every cell must have Column below
            // ColumnsCount and Row below RowsCount, or the indexing throws.
            var cellsMap = new bool[ColumnsCount][];

            for ( var i = 0; i < ColumnsCount; ++i ) {
                cellsMap[i] = new bool[RowsCount];
            }

            foreach ( var cell in SelectedCells.Where(c => c.Visibility != Visibility.Hidden)) {
                cellsMap[cell.Column][cell.Row] = true;
            }

            foreach (var cell in SelectedCells.Where(c => c.Visibility != Visibility.Hidden)) {
                var row      = cell.Row;
                var column   = cell.Column;
                // Each edge is 1 thick at the table border or where the neighbour is not selected.
                // Example: a selection of columns 0 and 1 in row 0 gives (1,1,0,1) for the left
                // cell and (0,1,1,1) for the right.
                var left     = column == 0 || !cellsMap[column - 1][row] ? 1 : 0;
                var top      = row == 0 || !cellsMap[column][row - 1] ? 1 : 0;
                var right    = column == ColumnsCount - 1 || !cellsMap[column + 1][row] ? 1 : 0;
                var bottom   = row == RowsCount - 1 || !cellsMap[column][row + 1] ? 1 : 0;
                cell.SelectionBorderThickness = new Thickness(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Scans Cells once per call, so summing widths over many columns costs columns × cells.
        /// </summary>
        public double GetColumnActualWidth(int column) {
            // First look for cells that has span = 1 for this column.
            int minSpan                                                = int.MaxValue;
            var res                                                    = 0d;
            foreach ( var cell in Cells.Where(c => c.Column == column)) {
                // A span-1 cell gives the exact width and ends the search at once.
                if ( cell.ColumnSpan == 1 ) {
                    return cell.ActualWidth;
                }
                else if (cell.ColumnSpan < minSpan) {
                    minSpan = cell.ColumnSpan;
                    res = cell.ActualWidth;
                }
            }

            return res;
        }
        
        public double GetColumnsActualWidth(int startColumn, int columnSpan) {
            var res = 0d;

            for ( var j = startColumn; j < startColumn + columnSpan; j++ ) {
                res += GetColumnActualWidth(j);
            }

            return res;
        }
        
        /// <summary>
        /// Works like GetColumnActualWidth but along rows: an exact span-1 height, else the
        /// smallest span's height, else 0.
        /// </summary>
        public double GetRowActualHeight(int row) {
            // First look for cells that has span = 1 for this column.
            int minSpan = int.MaxValue;
            double res = 0;
            foreach ( var cell in Cells.Where(c => c.Row == row)) {
                if (cell.RowSpan == 1) {
                    return cell.ActualHeight;
                }
                else if (cell.RowSpan < minSpan) {
                    minSpan = cell.RowSpan;
                    res = cell.ActualHeight;
                }
            }

            return res;
        }
        
        public double GetRowsActualHeight(int startRow, int rowSpan) {
            double res = 0;

            for ( var j = startRow; j < startRow + rowSpan; j++ ) {
                res += GetRowActualHeight(j);
            }

            return res;
        }

        /// <summary>
        /// The origin is the sum of the sizes of all earlier columns and rows. The size is the
        /// cell's own measured size, so a merged cell covers its whole span.
        /// </summary>
        public Rect GetCellBounds(StatsTableCellViewModel cell) {
            double x = 0;
            for (int i = 0; i < cell.Column; i++) {
                x += GetColumnActualWidth(i);
            }
            double y = 0;
            for (int i = 0; i < cell.Row; i++) {
                y += GetRowActualHeight(i);
            }
            return new Rect(x, y, cell.ActualWidth, cell.ActualHeight);
        }
        
        
        public void SetDefaultActualSize() {
            // Zeroes the table's size, then resets every cell to its default size.
            ActualHeight = 0;
            ActualWidth = 0;

            Cells.ForEach(c => c.SetActualSizeToDefault());
        }

        public Rect GetColumnBounds(int column) {
            double x = 0;
            for (int i = 0; i < column; i++) {
                x += GetColumnActualWidth(i);
            }
            // A column rectangle spans the table's full ActualHeight, and a row rectangle in
            // GetRowBounds spans its full ActualWidth.
            return new Rect(x, 0, GetColumnActualWidth(column), ActualHeight);
        }

        public Rect GetRowBounds(int row) {
            double y = 0;
            for ( var i = 0; i < row; i++ ) {
                y += GetRowActualHeight(i);
            }

            return new Rect(0, y, ActualWidth, GetRowActualHeight(row));
        }

        public bool IsColumnIntersectsWith(int col, Rect area) {
            return area.IntersectsWith(GetColumnBounds(col));
        }

        public bool IsRowIntersectsWith(int row, Rect area) {
            return area.IntersectsWith(GetRowBounds(row));
        }

        /// <summary>
        /// Lazy: bounds are worked out per cell as the result is enumerated, using the sizes at
        /// that moment.
        /// </summary>
        public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area) {
            foreach (var cell in Cells) {
                if (area.IntersectsWith(GetCellBounds(cell))) {
                    yield return cell;
                }
            }
        }

        public void SetBorderToSelectedCells(BorderOptions borderOptions, Template template) {
            // One transaction, so a single undo restores the borders of every selected cell.
            using (new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells")) {
                foreach (StatsTableCellViewModel cell in SelectedCells) {
                    // A null borderOptions falls back to template.Value only for the thickness
                    // calculation. SetBorder still receives the original argument together with
                    // the template.
                    cell.SetBorder(StatsTableBorderHelper.GetBorderThickness(cell, SelectedCells, borderOptions ?? template.Value), borderOptions, template);
                }
            }
        }

        /// <summary>
        /// Keeps SelectedCells in step with the cell's flag. With no focused cell, a fresh
        /// AlignmentDialog replaces the current one.
        /// </summary>
        private void OnCellIsSelectedChanged(StatsTableCellViewModel cell) {
            if (cell.IsSelected) {
                SelectedCells.AddIfNotContains(cell);
            } else {
                SelectedCells.RemoveIfExists(cell);
            }

            if (FocusedCell == null) {
                CreateNewDialog();
            }
        }

        private void onSelectedCellsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            // Runs on every change to the SelectedCells collection.
            IsSelectionEmpty = SelectedCells.Count == 0;
            UpdateDisplayOptionsMarkerOnSelection();
        }

        private void OnCellGotFocus(StatsTableCellViewModel cell) {
            // Clears focus on the previous cell first, so only the new cell stays focused.
            if (FocusedCell != null && FocusedCell.IsFocused) {
                FocusedCell.IsFocused = false;
            }

            FocusedCell = cell;
            SelectedCells.AddIfNotContains(cell);
            // The table takes over the focused cell's own alignment dialog.
            AlignmentDialog = cell.AlignmentDialog;
        }

        private void OnCellLostFocus(StatsTableCellViewModel cell) {
            // A lost-focus event from a cell other than the current one is ignored, so it cannot
            // clear newer focus.
            if (cell == FocusedCell) {
                FocusedCell = null;
            }
        }

        private void setSelected(IEnumerable<StatsTableCellViewModel> cells) {
            cells.ForEach(c => c.IsSelected = true);
        }

        public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells) {
            // Fewer than two cells never count as a rectangle.
            if (cells.Count <= 1) {
                return false;
            }

            int minColumn = Int32.MaxValue;
            int minRow    = Int32.MaxValue;
            int maxColumn = 0;
            int maxRow    = 0;

            foreach (StatsTableCellViewModel cell in cells) {
                if (cell.Column < minColumn) {
                    minColumn = cell.Column;
                }

                if (cell.Row < minRow) {
                    minRow = cell.Row;
                }

                // The bounding box includes spans: the far edge is Column + ColumnSpan - 1.
                if (cell.Column + cell.ColumnSpan - 1 > maxColumn) {
                    maxColumn = cell.Column + cell.ColumnSpan - 1;
                }

                if (cell.Row + cell.RowSpan - 1 > maxRow) {
                    maxRow = cell.Row + cell.RowSpan - 1;
                }
            }

            // The box can only come out empty when a span is below 1.
            if (maxColumn - minColumn < 0 || maxRow - minRow < 0) {
                return false;
            }

            for (int column = minColumn; column <= maxColumn; column++) {
                for (int row = minRow; row <= maxRow; row++) {
                    // Each grid position needs a cell whose origin is exactly there. A merged cell
                    // counts only at its top-left, so a span covering other positions does not
                    // fill them.
                    if (!cells.Any(c => c.Column == column && c.Row == row)) {
                        return false;
                    }
                }
            }

            // After the fill check, each cell must also lie inside the bounding box.
            return cells.All(c => c.Column >= minColumn && c.Column <= maxColumn && c.Row >= minRow && c.Row <= maxRow);
        }

        private void CreateNewDialog() {
            AlignmentDialog = new AlignmentDialogViewModel();
            // A new dialog is subscribed to OnAlignmentChanged each time one is made.
            AlignmentDialog.AlignmentChanged += OnAlignmentChanged;
        }

        private void onSelectedCellIsSelectableChanged(StatsTableCellViewModel cell) { }

        public bool OnDragOver(PostflopDiagramDragInfo dragInfo) {
            IntRect  rect  = GetCellsToInsertPostlopDiagram(dragInfo);
            var cellsToHighlight = GetCells(rect).ToList();
            cellsToHighlight.ForEach(c => c.AddStyle(StatsTableCellStyleEnum.DragFeedback));
            // Cells that were highlighted before but are outside the new target lose the style.
            // The list is kept for the next call and for Receive.
            dragFeedbackCells.Where(c => !cellsToHighlight.Contains(c)).ForEach(c => c.RemoveStyle(StatsTableCellStyleEnum.DragFeedback));
            dragFeedbackCells = cellsToHighlight;

            // Every drag position is accepted.
            return true;
        }

        public void Receive(PostflopDiagramDragInfo dragInfo) {
            using (new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram")) {
                IntRect          rect = GetCellsToInsertPostlopDiagram(dragInfo);

                // Grows the table until it is at least as wide and tall as the target, passing the
                // current last index each time.
                while (ColumnsCount < rect.Width) { AddColumn(ColumnsCount - 1); }
                while (RowsCount < rect.Height) { AddRow(RowsCount - 1); }

                // The whole target area is merged into one cell, which then hosts the diagram.
                StatsTableCellViewModel cell = MergeCells(GetCells(rect).ToList());

                cell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, cell, this.UndoRedoManager, true));
                dragFeedbackCells.ForEach(c => c.RemoveStyle(StatsTableCellStyleEnum.DragFeedback));

                // Stretch alignment and zero padding let the diagram fill the merged cell.
                cell.SetAlignment(System.Windows.HorizontalAlignment.Stretch, System.Windows.VerticalAlignment.Stretch);
                cell.SetPadding(new System.Windows.Thickness());
            }
        }

        public IntRect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo) {
            // Shifts the drop point left just enough for the diagram to fit, never past column 0.
            // Example: with 5 columns, a drop at 4 and a width of 3, the overflow is 5-7=-2, so
            // the left edge is 2. With a width of 7 the value is -2, which is clamped to 0, and
            // the width stays 7, so Receive adds columns.
            int columnLeft = Math.Max(0, dragInfo.DropColumn + Math.Min(0, ColumnsCount - (dragInfo.DropColumn + dragInfo.Columns)));
            int rowTop     = Math.Max(0, dragInfo.DropRow + Math.Min(0, RowsCount - (dragInfo.DropRow + dragInfo.Rows)));

            return new IntRect(
                               columnLeft,
                               rowTop,
                               dragInfo.Columns,
                               dragInfo.Rows
                              );
        }

        /// <summary>
        /// Each column is 25 wide and each row 19 high, plus the default cell padding on both
        /// sides. Example: with padding 2 all round, 3 columns by 2 rows gives 87 by 46.
        /// </summary>
        public static Size GetEstimatedTableSize(int columns, int rows) {
            return new Size(
                            columns * (25d + StatsTableCell.Default.Padding.Left + StatsTableCell.Default.Padding.Right),
                            rows * (19d + StatsTableCell.Default.Padding.Top + StatsTableCell.Default.Padding.Bottom)
                           );
        }
    }
}
