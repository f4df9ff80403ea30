/*
 * Navigates a StatsTable by keeping a reference to the table and a current cell. Its movement
 * methods replace that cell and return the same cursor, so calls can be chained. X and Y are read
 * from the current cell's Column and Row, and read 0 when there is no cell. Absolute, relative and
 * text-based moves look the target up in Table and throw InvalidOperationException when nothing is
 * found. Table must be assigned before any move, and the Retrieve methods read the filter or
 * expression id held by whatever cell the cursor ends on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Model.Helpers;

namespace ZenreVex.Packages
{
	public class StatsTableCursor
	{
		public StatsTable Table;
		public StatsTableCell Cell;

		public int X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => Cell?.Column ?? 0;

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Y is read before Cell is replaced, so the row is kept. When the lookup fails,
				// Cell is left null before the throw, so X and Y then read 0.
				Cell = Table.GetCell(value, Y);
				if (Cell == null)
				{
					throw new InvalidOperationException($"Can't set cursor to an empty cell {value}; {Y}");
				}
			}
		}

		public int Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => Cell?.Row ?? 0;

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// X is read before Cell changes, keeping the current column.
				Cell = Table.GetCell(X, value);
				if (Cell == null)
				{
					throw new InvalidOperationException($"Can't set cursor to a non existing cell {X}; {value}");
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor To(StatsTableCell cell)
		{
			if (cell == null)
			{
				throw new ArgumentNullException(nameof(cell));
			}
			Cell = cell;
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor To(int x, int y)
		{
			Cell = Table.GetCell(x, y);
			if (Cell == null)
			{
				throw new InvalidOperationException($"Can't set cursor to a non existing cell {x}; {y}");
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor To(string cellText, bool ignoreCase = true)
		{
			// The first cell in TextCellsSorted order whose text matches wins, so duplicate labels
			// resolve to whichever cell that ordering puts first.
			Cell = Table.TextCellsSorted.FirstOrDefault(x => CompareCellText(cellText, x.TextContent.Text, ignoreCase));
			if (Cell == null)
			{
				throw new InvalidOperationException($"Can't set cursor to a non existing cell. cellText={cellText}");
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CompareCellText(string text1, string text2, bool ignoreCase = true)
		{
			if (text1 == null)
			{
				return text2 == null;
			}

			if (text2 == null)
			{
				return text1 == null;
			}

			if (ignoreCase)
			{
				return text1.Replace("\n", " ").Trim().ToLower() == text2.Replace("\n", " ").Trim().ToLower();
			}

			return text1.Replace("\n", " ").Trim() == text2.Replace("\n", " ").Trim();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor Down(int dy = 1)
		{
			// Goes through the Y setter, so a step onto a position with no cell throws and leaves
			// the cursor without a cell.
			Y += dy;
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor Up(int dy = 1)
		{
			Y -= dy;
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor Right(int dx = 1)
		{
			X += dx;
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor Left(int dx = 1)
		{
			X -= dx;
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		// !Doesn't checks bounds
		public StatsTableCursor RightTo99()
		{
			// The search starts one column to the right, with a horizontal extent of ColumnCount -
			// X - 2. For X=3 and ColumnCount=10 that is GetCellsRange(4, Y, 5, 0). Only textual
			// cells whose trimmed text is exactly "99" qualify.
			StatsTableCell cell = Table
				.GetCellsRange(X + 1, Y, Table.ColumnCount - X - 2, 0)
				.FirstOrDefault(x => x.IsTextual && x.TextContent.Text?.Trim() == "99");

			if (cell == null)
			{
				throw new InvalidOperationException($"99 cell not found to the right from {X}, {Y} ({Cell})");
			}

			To(cell);
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		// !Doesn't checks bounds
		public StatsTableCursor DownTo99()
		{
			// Same search as RightTo99, turned downward: it starts one row below, with a vertical
			// extent of RowCount - Y - 2.
			StatsTableCell cell = Table
				.GetCellsRange(X, Y + 1, 0, Table.RowCount - Y - 2)
				.FirstOrDefault(x => x.IsTextual && x.TextContent.Text?.Trim() == "99");

			if (cell == null)
			{
				throw new InvalidOperationException($"99 cell not found to the down to {X}, {Y} ({Cell})");
			}

			To(cell);
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<StatsTableCell> GetCellsRange(int dx, int dy)
		{
			// The range is taken relative to the current position and sorted with
			// StatsTableCellComparer.
			return Table.GetCellsRange(X, Y, dx, dy)
				.OrderBy(x => x, new StatsTableCellComparer());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<StatsTableCell> GetLeftCells()
		{
			// Row cells from column 0 with extent X, ordered nearest-first by descending column.
			return Table.GetCellsRange(0, Y, X, 0)
				.OrderByDescending(x => x.Column);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCell GetCell(int dx, int dy)
		{
			// Offsets are added to the current position. Unlike the moves, a missing cell yields
			// the lookup result instead of an exception.
			return Table.GetCell(X + dx, Y + dy);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor ToColumnStart()
		{
			To(X, 0);
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor ToRowStart()
		{
			To(0, Y);
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor ToLocalColumnStart()
		{
			StatsTableCell cell = null;
			// Walks upward and remembers the last existing cell, stopping at the first textual
			// one. With no textual cell above, it ends on the topmost existing cell. When there is
			// nothing above at all, it falls back to row 0, and To throws ArgumentNullException if
			// that is empty too.
			for (int y = Y - 1; y >= 0; y--)
			{
				StatsTableCell found = Table.GetCell(X, y);
				if (found == null)
				{
					continue;
				}
				cell = found;

				if (cell.IsTextual)
				{
					break;
				}
			}

			To(cell ?? Table.GetCell(X, 0));
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor ToRowUp(string rowName)
		{
			StatsTableCell cell = null;
			for (int y = Y - 1; y >= 0; y--)
			{
				cell = Table.GetCell(X, y);
				if (cell == null)
				{
					continue;
				}

				// Row titles are looked for in this row from column 0 with extent X, using a
				// case-insensitive comparison. The nearest matching row above wins.
				if (Table.GetCellsRange(0, y, X, 0).Any(x => CompareCellText(rowName, x.TextContent?.Text)))
				{
					To(cell);
					return this;
				}
			}

			throw new InvalidOperationException($"Can't find row with title {rowName} upper then {Y}");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor ToRowDown(string rowName)
		{
			StatsTableCell cell = null;
			// Mirrors ToRowUp but scans downward to the last row.
			for (int y = Y + 1; y < Table.RowCount; y++)
			{
				cell = Table.GetCell(X, y);
				if (cell == null)
				{
					continue;
				}

				if (Table.GetCellsRange(0, y, X, 0).OrderBy(x => x, new StatsTableCellComparer()).Any(x => CompareCellText(rowName, x.TextContent?.Text)))
				{
					To(cell);
					return this;
				}
			}

			throw new InvalidOperationException($"Can't find row with title {rowName} down to {Y}");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCursor ToColumnRight(string columnName)
		{
			StatsTableCell cell = null;
			for (int x = X + 1; x < Table.ColumnCount; x++)
			{
				cell = Table.GetCell(x, Y);
				if (cell == null)
				{
					continue;
				}

				// Column titles are looked for in column x from row 0 with extent Y. The nearest
				// matching column to the right wins, and the cursor keeps its row.
				if (Table.GetCellsRange(x, 0, 0, Y).OrderBy(c => c, new StatsTableCellComparer()).Any(c => CompareCellText(columnName, c.TextContent?.Text)))
				{
					To(cell);
					return this;
				}
			}

			throw new InvalidOperationException($"Can't find row with title {columnName} righter then {Cell}");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Filter RetrieveStatOrThrow()
		{
			// A null Cell is treated the same as a cell without a filter.
			int? filterId = Cell?.ContentFilterId;

			if (filterId == null)
			{
				throw new InvalidOperationException($"No filter in cell ({Cell}) [{Table.GetColumnName(Cell)}] [{Table.GetRowName(Cell)}]");
			}

			return filterId.Value.GetFilter();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionStat RetrieveExpressionStatOrThrow()
		{
			int? expressionId = Cell?.ContentExpressionStatId;

			if (expressionId == null)
			{
				throw new InvalidOperationException($"No expression stat in cell ({Cell}) [{Table.GetColumnName(Cell)}] [{Table.GetRowName(Cell)}]");
			}

			// The id is resolved to an ExpressionStat entity through GetEntityOrThrow.
			return expressionId.Value.GetEntityOrThrow<ExpressionStat>();
		}
	}
}
