/*
 * Prism aggregator event whose payload is a TournamentSummaryParseData.
 */
using ZenreVex.ParseAndProcess.Entities;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	public class TournamentSummaryAutoImported : CompositePresentationEvent<TournamentSummaryParseData>
	{

	}
}
