/*
 * Parses a table title into title data using plain substring checks.
 */
using ClientServerCommon;

namespace ZenreVex.Hud
{
	public class TableTitleParserFT : ITableTitleDataHelper
	{
		public TableTitleData GetData(string tableTitle)
		{
			// TableName is the text before the first hyphen minus one character, so "Alpha - x"
			// gives "Alpha"; a title without a hyphen makes IndexOf return -1, and Substring then
			// throws.
			var data = new TableTitleData()
			{
				TableTitle = tableTitle,
				TableName = tableTitle.Substring(0, tableTitle.IndexOf("-", System.StringComparison.Ordinal) - 1)
			};

			data.IsCap = tableTitle.Contains("CAP") || tableTitle.Contains("Cap");
			data.IsTourney = tableTitle.Contains("Tournament");
			data.IsZoom = tableTitle.Contains(" Rush ");
			data.IsLimit = tableTitle.Contains("FL Hold'em");
			data.IsOmaha = tableTitle.Contains(" Omaha ");
			// Any title that is not Omaha counts as Hold'em.
			data.IsHoldem = !data.IsOmaha;

			return data;
		}
	}
}
