/*
 * Models a protobuf-serialized grid of statistic cells, where a cell may span several columns and
 * rows. The constructors and AddRows fill the grid with empty text cells, and ReplaceCell lets a
 * spanning cell absorb the cells it overlaps. Lookups and name searches order cells with
 * StatsTableCellComparer, and the import and filter methods collect what each cell reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model.Helpers;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
	[ProtoContract]
    public class StatsTable : ProtoObject, IHasFiltersToImport, IHasDisplayFilters, IHasRequiredStatsToImport
    {
		/// <summary>
		/// ProtoMember tags identify fields in the serialized form, so renumbering them stops
		/// earlier data from mapping onto these fields.
		/// </summary>
		[ProtoMember(1)]
		public int RowCount;

		[ProtoMember(2)]
		public int ColumnCount;

		[ProtoMember(3)]
		public List<StatsTableCell> Cells;

		[ProtoMember(4)]
		public bool DisplayAsTableInHud;

		[ProtoMember(5)]
	    public bool ShowOnHero;

	    public StatsTable()
	    {
		    Cells = new List<StatsTableCell>();
	    }

	    public StatsTable(int columnCount, int rowCount)
		    : this(columnCount, rowCount, Enumerable.Empty<StatsTableCell>())
	    {
	    }

	    /// <summary>
	    /// A table of the given size holding the given cells; every place no cell covers gets an
	    /// empty text cell.
	    /// </summary>
	    public StatsTable(int columnCount, int rowCount, IEnumerable<StatsTableCell> cells)
	    {
		    ColumnCount = columnCount;
		    RowCount = rowCount;
		    Cells = cells.ToList();

		    // Each grid place is checked against every cell's span, so a 3x2 cell at 0,0 in a 4x4
		    // table leaves ten places to fill with 1x1 empty cells.
		    for (int row = 0; row < rowCount; row++)
		    for (int column = 0; column < columnCount; column++)
			    if (!Cells.Any(x => x.Intersects(column, row)))
				    Cells.Add(new StatsTableCell { Column = column, Row = row, ColumnSpan = 1, RowSpan = 1, Content = new TextCellContent() });
	    }

	    public bool HasCellToShowIfStatisticsProhibited => Cells.Any(x => x.ShouldBeShownIfStatisticsProhibited);

	    public void AddRows(int count)
        {
            for (int column = 0; column < ColumnCount; column++)
            for (int row = RowCount; row < count + RowCount; row++)
                Cells.Add(new StatsTableCell { Column = column, Row = row, Content = new TextCellContent() });
            // RowCount rises only after the loop, because the loop uses it as the first new row;
            // with RowCount 3 and count 2, rows 3 and 4 are added to each column and RowCount
            // becomes 5.
            RowCount += count;
        }

        public IEnumerable<StatsTableCell> TextCells => Cells.Where(x => x.TextContent != null && !string.IsNullOrEmpty(x.TextContent.Text));

		public IEnumerable<StatsTableCell> TextCellsSorted => TextCells.OrderBy(x => x, new StatsTableCellComparer());

		public IEnumerable<StatsTableCell> CellsSorted => Cells.OrderBy(x => x, new StatsTableCellComparer());

		public StatsTableCell GetCell(int column, int row)
		{
			// Only a cell's top-left place matches, so a place covered by a spanning cell yields
			// null.
			return Cells.FirstOrDefault(x => x.Column == column && x.Row == row);
		}

		public IEnumerable<StatsTableCell> GetCellsRange(int x, int y, int dx, int dy)
		{
			// Bounds are inclusive, so a dx of 0 covers just column x.
			return Cells.Where(cell => cell.Column >= x && cell.Column <= x + dx && cell.Row >= y && cell.Row <= y + dy).OrderBy(cell => cell, new StatsTableCellComparer());
		}

		public void ReplaceCell(StatsTableCell cell)
        {
			var index = Cells.FindIndex(x => x.Column == cell.Column && x.Row == cell.Row);
	        // If no cell starts at the new cell's place, nothing changes.
	        if (index < 0)
		        return;

	        Cells[index] = cell;
	        if (cell.ColumnSpan <= 1 && cell.RowSpan <= 1)
		        return;

			// A spanning cell removes every other cell it overlaps.
			Cells.RemoveAll(x => x != cell && x.Intersects(cell));
		}

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
        {
	        return Cells.SelectMany(x => x.GetFiltersToImport(importedItemdsIds)).Distinct();
        }
        
		public override string ToString()
		{
			return "StatsTable {" + ColumnCount + "," + RowCount + "}";
		}

		public string GetColumnName(StatsTableCell cell)
		{
			// Searches column cell.Column from row 0 down to the cell itself and takes the first
			// non-blank text in comparer order, with line breaks turned into spaces, or null if
			// none is found.
			var result = GetCellsRange(cell.Column, 0, 0, cell.Row).OrderBy(x => x, new StatsTableCellComparer()).FirstOrDefault(x => x.TextContent != null && x.TextContent.Text != "99" && !string.IsNullOrWhiteSpace(x.TextContent?.Text));

			return result?.TextContent?.Text?.Replace("\n", " ");
		}

		public string GetRowName(StatsTableCell cell)
		{
			// The same search along row cell.Row, from column 0 to the cell's own column.
			var result = GetCellsRange(0, cell.Row, cell.Column, 0).OrderBy(x => x, new StatsTableCellComparer()).FirstOrDefault(x => x.TextContent != null && x.TextContent.Text != "99" && !string.IsNullOrWhiteSpace(x.TextContent?.Text));

			return result?.TextContent?.Text?.Replace("\n", " ");
		}

		public IEnumerable<int> GetDisplayFiltersIds()
		{
			// Unlike GetFiltersToImport, duplicate ids are kept here.
			return Cells.SelectMany(x => x.GetDisplayFiltersIds());
		}

		public IEnumerable<RequiredStats> GetRequiredStatsToImport()
		{
			return Cells.SelectMany(x => x.GetRequiredStatsToImport());
		}
	}
}
