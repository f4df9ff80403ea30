/*
 * Models a grid of cells from which the user picks a table size by selecting a rectangle of cells.
 * SelectCells marks every cell inside the rectangle that ends at the given column and row, and
 * stores the rectangle's size as counts. UnselectAll clears both the cells and the counts. The
 * private handlers back the commands: selecting a cell calls SelectCells, and confirming raises
 * UserSelectedTableSize with a size recomputed from the selected cells, which is only allowed
 * while LeftTopCell is selected. Cells and LeftTopCell must be set before any of these run.
 */
using Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public class TableSizeSelectionGridViewModel : ObservableObject
	{
		/// <summary>
		/// Starts with an empty delegate, so raising the event needs no null check.
		/// </summary>
		public event EventHandler<TableSizeEventArgs> UserSelectedTableSize = delegate { };

		public TableSizeSelectionCellViewModel LeftTopCell;

		private int _rows;
		private int _columns;
		private int _selectedRows;
		private int _selectedColumns;
		private ObservableCollection<TableSizeSelectionCellViewModel> _cells;

		private ICommand _clickCommand;
		private ICommand _unselectAllCommand;
		private RelayCommand<TableSizeSelectionCellViewModel> _selectCellCommand;
		private ICommand selectCommand;

		public int Rows
		{
			get { return _rows; }
			set
			{
				_rows = value;
				RaisePropertyChanged("Rows");
			}
		}

		public int Columns
		{
			get { return _columns; }
			set
			{
				_columns = value;
				RaisePropertyChanged("Columns");
			}
		}

		public int SelectedRows
		{
			get { return _selectedRows; }
			set
			{
				_selectedRows = value;
				RaisePropertyChanged("SelectedRows");
			}
		}

		public int SelectedColumns
		{
			get { return _selectedColumns; }
			set
			{
				_selectedColumns = value;
				RaisePropertyChanged("SelectedColumns");
			}
		}

		public ObservableCollection<TableSizeSelectionCellViewModel> Cells
		{
			get { return _cells; }
			set
			{
				_cells = value;
				RaisePropertyChanged("Cells");
			}
		}

		public ICommand ClickCommand
		{
			get { return _clickCommand; }
			set { _clickCommand = value; }
		}

		public ICommand UnselectAllCommand
		{
			get { return _unselectAllCommand; }
			set { _unselectAllCommand = value; }
		}

		public RelayCommand<TableSizeSelectionCellViewModel> SelectCellCommand
		{
			get { return _selectCellCommand; }
			set { _selectCellCommand = value; }
		}

		/// <summary>
		/// For example, maxColumn 2 and maxRow 1 give SelectedColumns 3 and SelectedRows 2, and
		/// select every cell with Row ≤ 1 and Column ≤ 2.
		/// </summary>
		public void SelectCells(int maxColumn, int maxRow)
		{
			// Indices are zero-based, so each count is the index plus one.
			SelectedRows = maxRow + 1;
			SelectedColumns = maxColumn + 1;

			foreach (var cell in Cells)
			{
				if ( (cell.Row <= maxRow) && (cell.Column <= maxColumn) )
					cell.IsSelected = true;
				else
					cell.IsSelected = false;
			}
		}

		public void UnselectAll()
		{
			SelectedRows = 0;
			SelectedColumns = 0;

			foreach (var cell in Cells)
				cell.IsSelected = false;
		}

		public ICommand SelectCommand
		{
			get { return this.selectCommand; }
			set { this.selectCommand = value; }
		}

		/// <summary>
		/// Reads IsSelected on the cells rather than SelectedRows and SelectedColumns. Max throws
		/// if no cell is selected. TableSize takes columns first.
		/// </summary>
		private TableSize getTableSize()
		{
			var selectedColumns = Cells.Where(x => x.IsSelected).Max(x => x.Column) + 1;
			var selectedRows = Cells.Where(x => x.IsSelected).Max(x => x.Row) + 1;
			return new TableSize(selectedColumns, selectedRows);
		}

		private void selectHandler()
		{
			UserSelectedTableSize(this, new TableSizeEventArgs { TableSize = getTableSize() });
		}

		/// <summary>
		/// Requiring LeftTopCell to be selected keeps getTableSize from running when nothing is
		/// selected.
		/// </summary>
		private bool canSelectHandler()
		{
			return LeftTopCell.IsSelected;
		}

		private void selectCellHandler(TableSizeSelectionCellViewModel cell)
		{
			this.SelectCells(cell.Column, cell.Row);
		}
	}
}
