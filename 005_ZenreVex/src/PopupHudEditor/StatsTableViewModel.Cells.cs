/*
 * Manages the cells of a stats table grid. Cells are added or removed through InsertCell and
 * RemoveCell, which attach or detach the cell's event handlers and push the opposite operation
 * onto UndoRedoManager. Merging, unmerging and replacing are built from those two calls inside
 * undo transactions. Cells are located by their top-left Column/Row and their spans. Other methods
 * select and query cells by inclusive column/row ranges, shrink or grow cell padding when the
 * table is resized, and change the column or row count with undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System.Runtime.CompilerServices;

namespace ZenreVex.PopupHudEditor {
	public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope {
		public void RemoveCell(StatsTableCellViewModel cell) {
			if (cell == null) return;

			// The index is taken before removal so the undo operation can put the cell back at the
			// same position in Cells.
			int index = this.Cells.IndexOf(cell);

			this.OnPreviewCellDeleted(cell);

			cell.IsSelected = false;

			this.Cells.Remove(cell);

			// Detaching every handler attached in InsertCell means a removed cell no longer raises
			// focus, selection or highlight callbacks into this view model.
			cell.GotFocus -= this.OnCellGotFocus;
			cell.LostFocus -= this.OnCellLostFocus;
			cell.Selected -= this.OnCellIsSelectedChanged;
			cell.Unselected -= this.OnCellIsSelectedChanged;
			cell.DisplayOptionsChanged -= this.OnCellDisplayOptionsChanged;
			cell.IsHighLightedChanged -= this.OnCellIsHighLightedChanged;

			ListExtensions.RemoveIfExists(this.HighlightedCells, cell);
			ListExtensions.RemoveIfExists(this.dragFeedbackCells, cell);

			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(viewModel => viewModel.InsertCell(index, cell)), this, "");

			this.OnCellAddedOrRemoved(cell);
		}

		/// <summary>
		/// Makes merged cell for all selected cells
		/// </summary>
		/// <returns>Merged newly created cell</returns>
		public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cells) {
			// The key is a row-major position, so the chosen cell is the one nearest the top, then
			// the left. With ColumnsCount 4, cells at (0,0),(1,0),(0,1),(1,1) give keys 0,1,4,5,
			// and (0,0) is picked.
			StatsTableCellViewModel topLeftCell = cells.WithMinValue(c => c.Column + c.Row * this.ColumnsCount);

			// When the cells do not pass IsCellsMakeRectangle, nothing changes and the top-left
			// cell is returned as is.
			if (IsCellsMakeRectangle(cells)) {
				using (new UndoTransaction(this.UndoRedoManager, "Merge cells")) {
					StatsTableCellViewModel bottomRightCell = cells.WithMaxValue(c => (c.Column + c.ColumnSpan - 1) +
						(c.Row + c.RowSpan - 1) * this.ColumnsCount);
					// For the 2x2 example, bottomRightCell is (1,1), so the column span is
					// 1+1-1-0+1 = 2, and the row span is also 2.
					topLeftCell.SetColumnSpan(bottomRightCell.Column + bottomRightCell.ColumnSpan - 1 - topLeftCell.Column + 1);
					topLeftCell.SetRownSpan(bottomRightCell.Row + bottomRightCell.RowSpan - 1 - topLeftCell.Row + 1);

					// The other cells are removed inside the same transaction, so one undo
					// restores both the spans and the removed cells.
					cells.Where(cell => !ReferenceEquals(cell, topLeftCell))
						.ForEach(this.RemoveCell);
				}
			}

			return topLeftCell;
		}

		public List<StatsTableCellViewModel> RemoveCellConsiderSpan(StatsTableCellViewModel cellToRemove,
			int maxRemovingColumn, int maxRemovingRow) {
			List<StatsTableCellViewModel> baseCells = new List<StatsTableCellViewModel>();

			// An unspanned cell is simply removed, and the returned list stays empty.
			if (cellToRemove.ColumnSpan == 1 && cellToRemove.RowSpan == 1) {
				this.RemoveCell(cellToRemove);
			} else {
				for (int currentColumn = cellToRemove.Column;
					currentColumn <= cellToRemove.Column + cellToRemove.ColumnSpan - 1; currentColumn++) {
					for (int currentRow = cellToRemove.Row;
						currentRow <= cellToRemove.Row + cellToRemove.RowSpan - 1; currentRow++) {
						// Only positions to the right of maxRemovingColumn or below maxRemovingRow
						// get a fresh default cell. For a 2x2 cell at (1,1) with limits (1,1),
						// cells are created at (1,2), (2,1) and (2,2), and (1,1) is left empty.
						if (currentColumn > maxRemovingColumn || currentRow > maxRemovingRow) { // if we need remove only part of cells
							baseCells.Add(this.AddCell(this.CreateNewCell(currentColumn, currentRow)));
						}
					}
				}

				this.RemoveCell(cellToRemove);
			}

			return baseCells;
		}

		public List<StatsTableCellViewModel> UnmergeCells(IList<StatsTableCellViewModel> cells) {
			using (new UndoTransaction(this.UndoRedoManager, "UnmergeCells")) {
				List<StatsTableCellViewModel> newCells = new List<StatsTableCellViewModel>();
				foreach (var cell in cells.Where(c => c.ColumnSpan > 1 || c.RowSpan > 1)) {
					//Заодно добавляем базовые ячейки вокруг
					newCells.AddRange(this.RemoveCellConsiderSpan(cell, cell.Column, cell.Row));
					cell.SetColumnSpan(1);
					cell.SetRownSpan(1);

					// The cell was removed from Cells, so it is reinserted at the position
					// GetEstimatedCellIndex computes from its origin. Unspanned input cells are
					// skipped and are not in the result.
					this.InsertCell(this.GetEstimatedCellIndex(cell.Column, cell.Row), cell);
					newCells.Add(cell);
				}

				return newCells;
			}
		}

		//For sorting cells in ItemsControl
		public int GetEstimatedCellIndex(int column, int row) {
			for (int i = 0; i < this.Cells.Count; i++) {
				StatsTableCellViewModel statsTableCellViewModel = this.Cells[i];
				// A cell in the same column whose bottom edge (Row + RowSpan) equals the requested
				// row is treated as the predecessor, and the new cell goes right after it.
				if (column == statsTableCellViewModel.Column &&
					row == statsTableCellViewModel.Row + statsTableCellViewModel.RowSpan) {
					return i + 1;
				}
				// A cell whose bottom edge exceeds RowsCount is also treated as the predecessor of
				// row 0 in the next column.
				if (statsTableCellViewModel.Row + statsTableCellViewModel.RowSpan > this.RowsCount &&
					row == 0 && column == statsTableCellViewModel.Column + 1) {
					return i + 1;
				}
			}
			// With no matching predecessor, the cell is appended at the end.
			return this.Cells.Count;
		}

		public StatsTableCellViewModel AddCell(StatsTableCellViewModel cell, bool pushUndo = true) {
			return this.InsertCell(this.Cells.Count, cell, pushUndo);
		}

		public StatsTableCellViewModel InsertCell(int index, StatsTableCellViewModel cell, bool pushUndo = true) {
			// An index outside 0..Count does nothing: no undo is pushed, no handlers are attached,
			// and the cell is still returned. pushUndo false lets callers insert without recording
			// an undo step.
			if (this.Cells.Count >= index && index >= 0) {
				if (pushUndo) {
					this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(viewModel => viewModel.RemoveCell(cell)), this, "");
				}

				cell.GotFocus += this.OnCellGotFocus;
				cell.LostFocus += this.OnCellLostFocus;
				cell.Selected += this.OnCellIsSelectedChanged;
				cell.Unselected += this.OnCellIsSelectedChanged;
				cell.DisplayOptionsChanged += this.OnCellDisplayOptionsChanged;
				cell.IsHighLightedChanged += this.OnCellIsHighLightedChanged;

				this.Cells.Insert(index, cell);
				cell.Parent = this;

				this.OnCellAddedOrRemoved(cell);
			}
			return cell;
		}

		public StatsTableCellViewModel ReplaceCell(StatsTableCellViewModel cell) {
			IEnumerable<StatsTableCellViewModel> cellsToRemove =
				//For prevent infinite modification enumerated collection, we need do a copy
				this.GetCells(new IntRect(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)).ToList();

			//In wpf list items fire onLostFocus when we remove list items, so we need to prevent setting default states
			//all other OnLostFocus events caused by removing of currently focused item
			cellsToRemove.ForEach(c => c.SuppressLostFocus = true);
			// The removed cells are exactly those lying wholly inside the new cell's rectangle.
			// The new cell is appended at the end rather than at an estimated index.
			cellsToRemove.ForEach(this.RemoveCell);

			this.AddCell(cell);

			return cell;
		}

		public void SelectCell(int column, int row, bool toSelect = true) {
			this.SelectCell(this.GetCell(column, row), toSelect);
		}

		public void SelectCell(StatsTableCellViewModel cell, bool toSelect = true) {
			cell.IsSelected = toSelect;
		}

		public void SelectCells(int minColumn, int minRow, int maxColumn, int maxRow, bool toSelect = true) {
			// Only cells lying wholly within the inclusive range are affected, and cells that only
			// partly overlap keep their state.
			this.Cells.Where(c => c.Column >= minColumn && c.Row >= minRow && c.Column + c.ColumnSpan - 1 <= maxColumn && c.Row + c.RowSpan - 1 <= maxRow).ToList()
				.ForEach(cell => cell.IsSelected = toSelect);
		}

		public IEnumerable<StatsTableCellViewModel> GetCells(IntRect bounds) {
			// Right and Bottom are reduced by one to turn the rectangle's far edges into the
			// inclusive maximums used by the overload below.
			return this.GetCells(bounds.X, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
		}

		public IEnumerable<StatsTableCellViewModel> GetCells(int minColumn, int minRow, int maxColumn, int maxRow) {
			return this.Cells.Where(c => c.Column >= minColumn && c.Row >= minRow && c.Column + c.ColumnSpan - 1 <= maxColumn && c.Row + c.RowSpan - 1 <= maxRow);
		}

		/// <summary>
		/// Gets first cell with certain position
		/// </summary>
		/// <param name="column">Cell column index. Starting from 0.</param>
		/// <param name="row">Cell row index. Starting from 0.</param>
		/// <returns>First cell with this parameters</returns>
		public StatsTableCellViewModel GetCell(int column, int row) {
			// Only a cell's origin matches, so a position covered by another cell's span returns
			// null.
			return this.Cells.FirstOrDefault(cell => cell.Column == column && cell.Row == row);
		}

		public void UnselectAllCells() {
			// The loop runs over a copy, and the list is then cleared explicitly so it ends empty.
			this.SelectedCells.ToList().ForEach(cell => cell.IsSelected = false);
			this.SelectedCells.Clear();
		}

		public StatsTableCellViewModel FocusCell(int column, int row) {
			// A cell must have its origin at this position, because IsFocused is set on the result
			// without a null check.
			var cell = this.GetCell(column, row);
			cell.IsFocused = true;
			return cell;
		}

		public void OnSizeChanged(double widthDelta, double heightDelta) {
			foreach (StatsTableCellViewModel cell in this.Cells) {
				// The width change is split between two sides and across the columns. For example,
				// widthDelta 40 with ColumnsCount 4 passes -5 to Shift for both left and right.
				Thickness thickness = cell.Padding.Shift(-widthDelta / 2.0 / this.ColumnsCount,
					-heightDelta / 2.0 / this.RowsCount, -widthDelta / 2.0 / this.ColumnsCount,
					-heightDelta / 2.0 / this.RowsCount);
				// A cell whose shifted padding is not positive keeps its old padding.
				if (thickness.IsPositive()) {
					cell.Padding = thickness;
				}
			}
		}

		public void OnWidthChanged(double widthDelta, Directions draggingSide) {
			foreach (StatsTableCellViewModel cell in this.Cells) {
				// Only the dragged side is shifted, by the same -widthDelta/2/ColumnsCount amount
				// as in OnSizeChanged.
				Thickness thickness = cell.Padding.Shift(
					(draggingSide == Directions.Left) ? (-widthDelta / 2.0 / this.ColumnsCount) : 0.0, 0.0,
					(draggingSide == Directions.Right) ? (-widthDelta / 2.0 / this.ColumnsCount) : 0.0, 0.0);
				if (thickness.IsPositive()) {
					cell.Padding = thickness;
				}
			}
		}

		public void OnHeightChanged(double heightDelta, Directions draggingSide) {
			foreach (StatsTableCellViewModel cell in this.Cells) {
				// This is the vertical counterpart of OnWidthChanged: only the top or bottom
				// padding moves, by -heightDelta/2/RowsCount.
				Thickness thickness = cell.Padding.Shift(0.0,
					(draggingSide == Directions.Top) ? (-heightDelta / 2.0 / this.RowsCount) : 0.0, 0.0,
					(draggingSide == Directions.Bottom) ? (-heightDelta / 2.0 / this.RowsCount) : 0.0);
				if (thickness.IsPositive()) {
					cell.Padding = thickness;
				}
			}
		}

		/// <summary>
		/// Creates new <see cref="StatsTableCellViewModel"/> object with <see cref="TextCellContent"/> but doesn't add it to table
		/// </summary>
		/// <param name="column">Column</param>
		/// <param name="row">Row</param>
		public StatsTableCellViewModel CreateNewCell(int column, int row) {
			// The cell is not in Cells and has no handlers attached until it passes through
			// AddCell or InsertCell.
			return new StatsTableCellViewModel(this, new StatsTableCell(column, row, new TextCellContent()), this.UndoRedoManager, false);
		}

		public IEnumerable<StatsTableCellViewModel> GetWideCells() {
			return this.Cells.Where(cell => cell.IsWide());
		}

		public void SetColumnsCount(int count) {
			// The current backing value is captured before the property changes, so the undo
			// operation restores it through this same method.
			int buf = this._columnsCount;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(viewModel => viewModel.SetColumnsCount(buf)), this, "");
			this.ColumnsCount = count;
		}

		public void SetRowsCount(int count) {
			int buf = this._rowsCount;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(viewModel => viewModel.SetRowsCount(buf)), this, "");
			this.RowsCount = count;
		}

		public bool IsCellsDefault(int startColumn, int startRow, int endColumn, int endRow) {
			// Only cells lying wholly within the inclusive range are checked. A range that
			// contains no such cells returns true.
			return this.Cells
				.Where(c => c.Column >= startColumn && c.Row >= startRow && c.Column + c.ColumnSpan - 1 <= endColumn && c.Row + c.RowSpan - 1 <= endRow)
				.All(c => c.IsDefault);
		}

		public static StatsTableCellViewModel GetTopRightCell(IList<StatsTableCellViewModel> cells) {
			// The list must not be empty, because LINQ Min throws on an empty sequence. Among the
			// cells in the topmost row, the one with the largest right edge (Column + ColumnSpan)
			// is returned.
			var top = cells.Min(c => c.Row);
			return cells.Where(c => c.Row == top).WithMaxValue(c => c.Column + c.ColumnSpan);
		}
	}
}
