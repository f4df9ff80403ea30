/*
 * Computes a stats table cell's border thickness from which of its sides touch another cell in the
 * list. All gives a uniform edge and NoBoder gives zero. Every other type first scans the cells
 * for a neighbour on each side. Outer then draws the sides with no neighbour, Inner the sides that
 * have one, and the single-side types only their own side, and only if it is free. Two cells are
 * neighbours when one's end column or row equals the other's start and their spans share range on
 * the other axis.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
	using System.Windows;

	public class StatsTableBorderHelper
	{
		public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IList<StatsTableCellViewModel> cells, BorderOptions options)
		{
			// Returns before the neighbour scan, since neighbours do not matter here.
			if (options.BorderType == BorderTypes.All)
			{
				return new Thickness(options.EdgeValue);
			}

			var hasNeightborsOnLeft = false;
			var hasNeightborsOnTop = false;
			var hasNeightborsOnRight = false;
			var hasNeightborsOnBottom = false;

			// Each flag is OR-ed, so once true it stays true; the loop still visits every cell,
			// one pass per call.
			foreach (var candidateCell in cells.NotEqual(cell))
			{
				hasNeightborsOnLeft = hasNeightborsOnLeft || IsCellNeighbourOnLeft(cell, candidateCell);
				hasNeightborsOnTop = hasNeightborsOnTop || IsCellNeighbourOnTop(cell, candidateCell);
				hasNeightborsOnRight = hasNeightborsOnRight || IsCellNeighbourOnRight(cell, candidateCell);
				hasNeightborsOnBottom = hasNeightborsOnBottom || IsCellNeighbourOnBottom(cell, candidateCell);
			}

			if (options.BorderType == BorderTypes.Outer)
			{
				// Example: a cell with neighbours only on the left and top gets EdgeValue on its
				// right and bottom.
				return ThicknessHelper
					.Create(left: !hasNeightborsOnLeft, top: !hasNeightborsOnTop, right: !hasNeightborsOnRight, bottom: !hasNeightborsOnBottom)
					.Multiply(options.EdgeValue);
			}

			if (options.BorderType == BorderTypes.LeftOnly)
			{
				return ThicknessHelper
					.Create(left: !hasNeightborsOnLeft, top: false, right: false, bottom: false)
					.Multiply(options.EdgeValue);
			}

			if (options.BorderType == BorderTypes.TopOnly)
			{
				return ThicknessHelper
					.Create(left: false, top: !hasNeightborsOnTop, right: false, bottom: false)
					.Multiply(options.EdgeValue);
			}

			if (options.BorderType == BorderTypes.RightOnly)
			{
				return ThicknessHelper
					.Create(left: false, top: false, right: !hasNeightborsOnRight, bottom: false)
					.Multiply(options.EdgeValue);
			}

			if (options.BorderType == BorderTypes.BottomOnly)
			{
				return ThicknessHelper
					.Create(left: false, top: false, right: false, bottom: !hasNeightborsOnBottom)
					.Multiply(options.EdgeValue);
			}

			if (options.BorderType == BorderTypes.Inner)
			{
				// Inverse of Outer: only sides shared with another cell get a border.
				return ThicknessHelper
					.Create(left: hasNeightborsOnLeft, top: hasNeightborsOnTop, right: hasNeightborsOnRight, bottom: hasNeightborsOnBottom)
					.Multiply(options.EdgeValue);
			}

			if (options.BorderType == BorderTypes.NoBoder)
			{
				return new Thickness();
			}

			// Any border type not handled above throws.
			throw new NotImplementedException();
		}

		public static bool IsCellNeighbourOnLeft(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// Example: a neighbour at column 1 with span 2 ends at 3, so it counts for a cell at
			// column 3 whose rows overlap its own. Rows pass if either Overlaps with tolerance
			// 1e-05 or IsOverlappedBy with tolerance 0 holds.
			return possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan == cell.Column &&
				(
					new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(new Range(possibleNeighbourCell.Row,
						possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 1e-05) ||
					new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row,
						possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0d)
				);
		}

		public static bool IsCellNeighbourOnTop(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// Same test as the left side with rows and columns swapped: the candidate's end row
			// must equal the cell's start row.
			return possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan == cell.Row &&
				(
					new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(new Range(possibleNeighbourCell.Column,
						possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 1e-05) ||
					new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column,
						possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0d)
				);
		}

		public static bool IsCellNeighbourOnRight(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// Mirror of the left test: the cell's end column must equal the candidate's start
			// column.
			return cell.Column + cell.ColumnSpan == possibleNeighbourCell.Column &&
				(
					new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(new Range(possibleNeighbourCell.Row,
						possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 1e-05) ||
					new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row,
						possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0d)
				);
		}

		public static bool IsCellNeighbourOnBottom(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// Mirror of the top test: the cell's end row must equal the candidate's start row,
			// with overlapping columns.
			return cell.Row + cell.RowSpan == possibleNeighbourCell.Row &&
				(
					new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(new Range(possibleNeighbourCell.Column,
						possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 1e-05) ||
					new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column,
						possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0d)
				);
		}
	}
}
