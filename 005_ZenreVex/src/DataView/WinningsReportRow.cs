/*
 * Holds a report row's title, its winnings totals and the hand records behind them.
 */
using Common;
using ZenreVex.DataModel;
using System.Collections.Generic;

namespace ZenreVex.DataView
{
	public class WinningsReportRow
	{
		public object Title { get; set; }

		public WinningsData WinningsData { get; set; }
		public List<ReportHandData> ReportHandDatas { get; set; }

	}
}
