/*
 * Pairs a parsed tournament summary with its database row id. ImportSummaries uses the id to
 * record how far building has progressed.
 */
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
	public class TournamentSummaryDbData
	{
		public int IdInDatabase;
		public TournamentSummaryParseData Data;
	}
}
