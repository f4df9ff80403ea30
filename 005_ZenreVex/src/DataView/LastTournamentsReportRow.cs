/*
 * Holds one row of a tournaments report: tournament info, the player's summary for that
 * tournament, its type and net winnings. It also narrows a set of hand data down to that
 * tournament.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	public class LastTournamentsReportRow
	{
		private TournamentInfo tournamentInfo;
		private PlayerTournamentSummary summary;
		private TournamentType type;
		private double netWon;

		public TournamentInfo TournamentInfo { [MethodImpl(MethodImplOptions.NoInlining)] get => tournamentInfo; [MethodImpl(MethodImplOptions.NoInlining)] set => tournamentInfo = value; }
		public PlayerTournamentSummary Summary { [MethodImpl(MethodImplOptions.NoInlining)] get => summary; [MethodImpl(MethodImplOptions.NoInlining)] set => summary = value; }
		public TournamentType Type { [MethodImpl(MethodImplOptions.NoInlining)] get => type; [MethodImpl(MethodImplOptions.NoInlining)] set => type = value; }
		public double NetWon { [MethodImpl(MethodImplOptions.NoInlining)] get => netWon; [MethodImpl(MethodImplOptions.NoInlining)] set => netWon = value; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ReportHandData> GetReportHandDatas(IEnumerable<ReportHandData> playerReportData)
		{
			// Deferred: each hand is compared with TournamentInfo.Id only when the result is
			// enumerated, so TournamentInfo must be set by then and a later change to it affects
			// results not yet read.
			return playerReportData.Where(a => a.TournamentId == TournamentInfo.Id);
		}
	}
}
