/*
 * Parses a title using substring checks; the table name is the text before the first '|', trimmed.
 */
using ClientServerCommon;

namespace ZenreVex.Hud
{
	public class TableTitleParserIPoker : ITableTitleDataHelper
	{
		public TableTitleData GetData(string tableTitle)
		{
			// A title without '|' makes IndexOf return -1, so Substring throws.
			var data = new TableTitleData()
			{
				TableTitle = tableTitle,
				TableName = tableTitle.Substring(0, tableTitle.IndexOf("|", System.StringComparison.Ordinal)).Trim()
			};

			data.IsTourney = tableTitle.Contains("| Level");
			// Zoom is detected only as a case-sensitive title prefix.
			data.IsZoom = tableTitle.StartsWith("Speed ");
			data.IsLimit = tableTitle.Contains("FL Hold'em");
			data.IsOmaha = tableTitle.Contains(" Omaha ");
			data.IsHoldem = !data.IsOmaha;

			return data;
		}
	}
}
