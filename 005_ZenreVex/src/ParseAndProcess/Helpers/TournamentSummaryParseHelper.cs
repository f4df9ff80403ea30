/*
 * Chooses a tournament summary parser by asking four parsers in a fixed order whether they accept
 * the text, and caches the match so later calls try it first.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Parsers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.ParseAndProcess.Helpers
{
	public class TournamentSummaryParseHelper
	{
		/// <summary>
		/// Shared by every caller: the cached parser is replaced whenever a different parser
		/// accepts a text.
		/// </summary>
		private static ITournamentSummaryParser summaryParser;

		public static TournamentSummaryParseData Parse( string summaryText, List<string> strokes )
		{
			// Returns null when no parser accepts the text, and when strokes are null they are
			// taken from the text itself.
			return GetSuitableParser( summaryText )?.Parse( strokes ?? summaryText.GetStrokes() );
		}

		public static bool IsTournamentSummary( string fileName )
		{
			try
			{
				if ( summaryParser != null && summaryParser.IsTournamentSummary( fileName ) )
				{
					return true;
				}

				// This file-name check falls back to new parser instances and never updates the
				// cache.
				return GetAllParsers().Any( x => x.IsTournamentSummary( fileName ) );
			}
			catch ( Exception ex )
			{
				LogSessions.Import.LogExceptionUnique( "in TournamentSummaryParseHelper.IsTournamentSummary", ex, null, Level.Warning );
				return false;
			}
		}

		public static DateTime? ParseDateTime( string summaryText )
		{
			return GetSuitableParser( summaryText )?.ParseDateTime( summaryText );
		}

		private static ITournamentSummaryParser GetSuitableParser( string summaryText )
		{
			if ( summaryParser != null && summaryParser.CanParse( summaryText ) )
			{
				return summaryParser;
			}

			foreach ( ITournamentSummaryParser parser in GetAllParsers() )
			{
				if ( parser.CanParse( summaryText ) )
				{
					summaryParser = parser;

					return summaryParser;
				}
			}

			return null;
		}

		/// <summary>
		/// The sequence is lazy, so a search creates no more parsers after the first match, and the
		/// order sets which parser wins when several accept a text.
		/// </summary>
		private static IEnumerable<ITournamentSummaryParser> GetAllParsers()
		{
			yield return new PokerStarsSummaryParser();
			yield return new PacificSummaryParser();
			yield return new WinamaxSummaryParser();
			yield return new PokerTrackerSummaryParser();
		}

		public static TournamentSummaryParseData ParseOrCatch( string summaryText, List<string> strokes = null )
		{
			try
			{
				return GetSuitableParser( summaryText )?.Parse( strokes ?? summaryText.GetStrokes() );
			}
			catch ( Exception exception )
			{
				// The failure is wrapped together with the summary text before it is logged, and
				// the caller then gets null, just as when no parser matches.
				LogSessions.Import.LogExceptionUnique( "in TournamentSummaryParseHelper.ParseOrCatch", new HandParsingException( "in TournamentSummaryParseHelper.ParseOrCatch", summaryText, exception ), null, Level.Warning );
			}

			return null;
		}
	}
}
