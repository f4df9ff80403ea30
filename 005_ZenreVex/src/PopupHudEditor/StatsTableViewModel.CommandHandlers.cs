/*
 * Command handlers and helper queries for the stats table editor. They collect filter ids from
 * cell content, clone the table, detect overlapping cells, track highlighted cells, route keyboard
 * shortcuts and arrow navigation, and pair table commands with can-execute checks. Most actions
 * work on SelectedCells or FocusedCell and hand off to the class's AddColumn, DeleteRows,
 * MergeCells, CopyCells and similar methods. Several actions dereference FocusedCell without a
 * check and rely on their can-execute partner having rejected a null focus first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Properties;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver,
		IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
	{
		/// <summary>
		/// Lazily yields the filter id of each cell whose content implements IFilterContainer.
		/// OfType skips cells with other or null content, so the sequence may be empty.
		/// </summary>
		public IEnumerable<int> GetFilterIds()
		{
			return Cells
				.Select(x => x.Content)
				.OfType<IFilterContainer>()
				.Select(x => x.FilterId);
		}

		public IEnumerable<int> GetSelectedFilterIds()
		{
			return SelectedCells
				.Select(x => x.Content)
				.OfType<IFilterContainer>()
				.Select(x => x.FilterId);
		}

		/// <summary>
		/// Builds a new table view model from cells the helper clones out of this model's cells.
		/// The new table shares this table's undo manager and is attached to the given parent.
		/// </summary>
		public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
		{
			return new StatsTableViewModel(massCloneHelper.CloneCells(GetModel().Cells, dialogResult, false), UndoRedoManager, parent);
		}

		/// <summary>
		/// Returns true when no cells overlap and throws otherwise, so it never returns false.
		/// </summary>
		public bool CheckOverlay()
		{
			if (HasOverlayedCells())
			{
				throw new InvalidOperationException("Last operation caused overlay of two or more cells");
			}
			return true;
		}

		/// <summary>
		/// Starting j at i + 1 checks each unordered pair of cells once and stops at the first
		/// intersection. With zero or one cell there are no pairs, so the result is false.
		/// </summary>
		public bool HasOverlayedCells()
		{
			for (int i = 0; i < Cells.Count; i++)
			{
				StatsTableCellViewModel cell = Cells[i];

				for (int j = i + 1; j < Cells.Count; j++)
				{
					StatsTableCellViewModel otherCell = Cells[j];

					if (cell.Intersects(otherCell.Column, otherCell.Row, otherCell.ColumnSpan, otherCell.RowSpan))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Mirrors a cell's IsHighLighted flag into HighlightedCells. The Contains check stops a
		/// repeated true notification from adding the cell twice.
		/// </summary>
		private void OnCellIsHighLightedChanged(StatsTableCellViewModel item)
		{
			if (item.IsHighLighted)
			{
				if (!HighlightedCells.Contains(item))
				{
					HighlightedCells.Add(item);
				}
			}
			else
			{
				HighlightedCells.RemoveIfExists(item);
			}
		}

		public void UnhighlightAllCells()
		{
            // Loops over a snapshot list, so enumeration stays valid if clearing the flag removes
            // the cell from HighlightedCells through OnCellIsHighLightedChanged.
            HighlightedCells.ToList().ForEach(x => x.IsHighLighted = false);
		}

		/// <summary>
		/// Modifiers are compared for equality, so Ctrl+Shift+C matches neither branch. Ctrl with
		/// X, V or C runs cut, paste or copy and reports the key handled. Arrow keys move focus to
		/// a neighbour cell.
		/// </summary>
		bool IKeyboardScope.OnKeyPressed(KeyEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Control)
			{
				if (e.Key == Key.X && CutCommand.CanExecute(null))
				{
					CutCommand.Execute(null);
					return true;
				}

				if (e.Key == Key.V && PasteCommand.CanExecute(null))
				{
					PasteCommand.Execute(null);
					return true;
				}

				if (e.Key == Key.C && CopyCommand.CanExecute(null))
				{
					CopyCommand.Execute(null);
					return true;
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Shift)
			{
				if (e.Key == Key.X && CloneAndReplaceCommand.CanExecute(FocusedCell))
				{
					// After clone-and-replace runs, control falls through to the arrow check. X is
					// not an arrow, so the key is reported as unhandled.
					CloneAndReplaceCommand.Execute(FocusedCell);
				}
			}

			if (!e.Key.IsArrow())
			{
				return false;
			}

			if (FocusedCell == null)
			{
				return false;
			}

			StatsTableCellViewModel neccessaryCell = null;
			if (e.Key == Key.Left)
			{
				neccessaryCell = GetLeftNeightbour(FocusedCell);
			}
			else if (e.Key == Key.Up)
			{
				neccessaryCell = GetUpperNeightbour(FocusedCell);
			}
			else if (e.Key == Key.Right)
			{
				neccessaryCell = GetRightNeightbour(FocusedCell);
			}
			else if (e.Key == Key.Down)
			{
				neccessaryCell = GetBottomNeightbour(FocusedCell);
			}

			// Focus moves and the key counts as handled only when a neighbour matched. A cell with
			// no neighbour in that direction leaves focus unchanged.
			if (neccessaryCell != null)
			{
				FocusCell(neccessaryCell.Column, neccessaryCell.Row);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each neighbour query returns the first match in Cells order, not the nearest cell. Here
		/// a cell qualifies if it is in the same row and starts further left, unless it ends at
		/// Column - 1. For a focused cell at column 3, a one-wide cell at column 2 is excluded and
		/// one at column 1 qualifies.
		/// </summary>
		public StatsTableCellViewModel GetLeftNeightbour(StatsTableCellViewModel cell)
		{
			return Cells.FirstOrDefault(x => x != cell && x.Column < cell.Column && x.Row == cell.Row && x.Column + x.ColumnSpan - 1 != cell.Column - 1);
		}

		public StatsTableCellViewModel GetUpperNeightbour(StatsTableCellViewModel cell)
		{
			return Cells.FirstOrDefault(x => x != cell && x.Row + x.RowSpan - 1 < cell.Row && x.Column == cell.Column && x.Row + x.RowSpan - 1 != cell.Row - 1);
		}

		public StatsTableCellViewModel GetRightNeightbour(StatsTableCellViewModel cell)
		{
			// A cell qualifies if it is in the same row and ends past the focused cell's last
			// column, unless it starts right after it. For a focused cell at column 2 with span 2,
			// a cell at column 4 is excluded and one at column 5 qualifies.
			return Cells.FirstOrDefault(x => x != cell && x.Column + x.ColumnSpan - 1 > cell.Column + cell.ColumnSpan - 1 && x.Row == cell.Row && x.Column != cell.Column + cell.ColumnSpan);
		}

		public StatsTableCellViewModel GetBottomNeightbour(StatsTableCellViewModel cell)
		{
			return Cells.FirstOrDefault(x => x != cell && x.Row > cell.Row + cell.RowSpan - 1 && x.Column == cell.Column && x.Row != cell.Row + cell.RowSpan);
		}

		private void LoadCell(StatsTableCell cellModel)
		{
			AddCell(new StatsTableCellViewModel(this, cellModel, UndoRedoManager, false), false);
		}

		/// <summary>
		/// True when any selected cell spans more than one row or column.
		/// </summary>
		bool IsSelectedCellsHaveRectangleShape()
		{
			return SelectedCells.Any(x => x.RowSpan > 1 || x.ColumnSpan > 1);
		}

		void AddColumnBeforeSelected()
		{
			AddColumn(FocusedCell.Column);
		}

		private bool CanAddColumnBeforeSelected()
		{
			if (FocusedCell == null) return false;
			return FocusedCell.Column <= FocusedCell.ParentTable.ColumnsCount;
		}

		void AddColumnAfterSelected()
		{
			// Inserts at the column just past the focused cell's span: column 2 with span 3 gives
			// 2 + 3 - 1 + 1 = 5.
			AddColumn(FocusedCell.Column + FocusedCell.ColumnSpan - 1 + 1);
		}

		private bool CanAddColumnAfterSelected()
		{
			if (FocusedCell == null) return false;
			// Uses the same index as the insert, so with ColumnsCount 4 that example (5) is
			// rejected.
			return FocusedCell.Column + FocusedCell.ColumnSpan - 1 + 1 <= FocusedCell.ParentTable.ColumnsCount;
		}

		private bool CanDeleteSelectedColumns()
		{
			if (FocusedCell == null) return false;
			return ColumnsCount > 1;
		}

		void DeleteSelectedColumns()
		{
			// Takes only each selected cell's starting column, deduplicated. Columns covered by a
			// span beyond its start are not included.
			DeleteColumns(SelectedCells.Select(item => item.Column).Distinct().ToList());
		}

		private bool CanMergeSelectedCells()
		{
			return SelectedCells != null && SelectedCells.Count > 1;
		}

		void AddRowBeforeSelected()
		{
			AddRow(FocusedCell.Row);
		}

		private bool CanAddRowBeforeSelected()
		{
			if (FocusedCell == null) return false;
			return FocusedCell.Row <= FocusedCell.ParentTable.RowsCount;
		}

		void AddRowAfterSelected()
		{
			AddRow(FocusedCell.Row + FocusedCell.RowSpan - 1 + 1);
		}

		private bool CanAddRowAfterSelected()
		{
			if (FocusedCell == null) return false;
			return FocusedCell.Row + FocusedCell.RowSpan - 1 + 1 <= FocusedCell.ParentTable.RowsCount;
		}

		private bool CanDeleteSelectedRows()
		{
			if (FocusedCell == null) return false;
			return RowsCount > 1;
		}

		void DeleteSelectedRows()
		{
			DeleteRows(SelectedCells.Select(item => item.Row).Distinct().ToList());
		}

		private bool HasMultipleSelectedCells()
		{
			return SelectedCells != null && SelectedCells.Count > 1;
		}

		void MergeSelectedCells()
		{
			MergeCells(SelectedCells.ToList());
		}

		private bool CanUnmergeSelectedCells()
		{
			// Requires more than one selected cell, and IsCellsMakeRectangle must accept the
			// selection.
			return SelectedCells != null && SelectedCells.Count > 1 && IsCellsMakeRectangle(SelectedCells);
		}

		void UnmergeSelectedCells()
		{
			UnmergeCells(SelectedCells.ToList());
		}

		private bool CanCopySelectedCells()
		{
			if (!IsSelectionEmpty)
			{
				// Copy is offered only if at least one selected cell holds ICloneable content.
				return SelectedCells.Any(x => x.Content is ICloneable);
			}
			return false;
		}

		void CopySelectedCells()
		{
			CopyCells(SelectedCells, false);
		}

		private bool CanPasteSelectedCells()
		{
			return SelectedCells.Count > 0;
		}

		void OnPasteSelectedCells()
		{
			// Paste goes through CopyCells on the same selection with the flag set to true.
			CopyCells(SelectedCells, true);
		}

		private bool CanApplyStyle()
		{
			return SelectedCells.Count > 0;
		}

		private bool CanPasteCellStyle()
		{
			// Needs CopyStatsTableCellsData in the shared Buffer and a focused cell to receive it.
			return ZenreVex.Common.Buffer.GetData<CopyStatsTableCellsData>() != null && FocusedCell != null;
		}

		private bool CanPasteContent()
		{
			return FocusedCell != null && FocusedCell.HasStyle();
		}

		private bool CanApplySelectedCellsStyle()
		{
			return SelectedCells.Count > 0 && ZenreVex.Common.Buffer.HasData<CellStyle>();
		}

		void ClearCells()
		{
			ClearCells(SelectedCells);
		}

		private bool CanClearSelectedCells()
		{
			return SelectedCells.Count > 0;
		}

		private bool CanCreateSpan()
		{
			return FocusedCell != null;
		}

		void OnCreateNicknameFilter(StatsTableCellViewModel item)
		{
			// Each filter factory replaces the cell's content with a new view model wrapping a
			// fresh model, using the shared undo manager. The text variant instead calls
			// SetContent and passes the table, not the cell, as owner.
			item.Content = new NicknameCellContentViewModel(new NicknameCellContent(), UndoRedoManager, item, true);
		}

		void OnCreateWinrateFilter(StatsTableCellViewModel item)
		{
			item.Content = new CashWinRateContentViewModel(new CashWinRateCellContent(), UndoRedoManager, item, true);
		}

		void OnCreateStacksizeFilter(StatsTableCellViewModel item)
		{
			item.Content = new StacksizeCellContentViewModel(new StacksizeCellContent(), UndoRedoManager, item, true);
		}

		void OnCreateEffStacksizeFilter(StatsTableCellViewModel item)
		{
			item.Content = new EffStacksizeCellContentViewModel(new EffStacksizeCellContent(), UndoRedoManager, item, true);
		}

		void OnCreateEffStacksizeVsHeroFilter(StatsTableCellViewModel item)
		{
			item.Content = new EffStacksizeVsHeroCellContentViewModel(new EffStacksizeVsHeroCellContent(), UndoRedoManager, item, true);
		}

		void OnCreateTextFilter(StatsTableCellViewModel item)
		{
			item.SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, this, true));
		}

		void RemoveSpan(StatsTableCellViewModel item)
		{
			// Passes the span's bottom-right corner. A cell at column 2, row 1 spanning 3 columns
			// and 2 rows gives (4, 2).
			RemoveCellConsiderSpan(item, item.Column + item.ColumnSpan - 1, item.Row + item.RowSpan - 1);
		}

		bool CanCreateSpan(StatsTableCellViewModel item)
		{
			// Uses strict less-than, so a cell starting at column ColumnsCount or row RowsCount
			// fails. CanRemoveSpan applies the identical test.
			return item.Column < ColumnsCount && item.Row < RowsCount;
		}

		bool CanRemoveSpan(StatsTableCellViewModel item)
		{
			return item.Column < ColumnsCount && item.Row < RowsCount;
		}

		private void RecalculateSize(StatsTableCellViewModel item)
		{
			// Accumulates rather than recomputes, so every call grows the table by the item's
			// size.
			ActualHeight += item.ActualHeight;
			ActualWidth += item.ActualWidth;
		}

		private void OnAlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs e)
		{
		    // The flag blocks re-entry if setting alignment raises another alignment change. The
		    // transaction groups every selected cell's change into one undo step.
		    if (isApplyingAlignment) return;
			isApplyingAlignment = true;
			using (new UndoTransaction(UndoRedoManager, "Set alignment"))
			{
				SelectedCells.ForEach(x => x.SetAlignment(e.HorizontalAlignment, e.VerticalAlignment));
            }
            isApplyingAlignment = false;
		}
	}
}
