/*
 * Holds cells taken from a stats table along with a cut flag, the source table and the starting
 * column and row. The constructor stores each argument as given, and the list reference is kept
 * rather than copied.
 */
using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
	public class CopyStatsTableCellsData
	{
		public List<Model.StatsTableCell> Cells;

		public bool ToCut;

		public StatsTableViewModel ParentTable;

		/// <summary>
		/// Column and row in ParentTable where the cells started.
		/// </summary>
		public int InitialColumnInParentTable;
		public int InitialRowInParentTable;

		public CopyStatsTableCellsData(List<Model.StatsTableCell> cells, bool toCut, StatsTableViewModel parentTable, int initialColumn, int initialRow)
		{
			this.Cells = cells;
			this.ToCut = toCut;
			this.ParentTable = parentTable;
			this.InitialColumnInParentTable = initialColumn;
			this.InitialRowInParentTable = initialRow;
		}
	}
}
