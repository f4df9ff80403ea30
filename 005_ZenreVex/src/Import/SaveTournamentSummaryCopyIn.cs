/*
 * Writes tournament summaries into the tournament_summaries table using PostgreSQL binary COPY.
 * WriteIntoStream turns each TournamentSummarySaveData into one row of five values.
 */
using Common;
using ZenreVex.ParseAndProcess.Entities;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Import
{
	public class SaveTournamentSummaryCopyIn : PgCopyIn<TournamentSummarySaveData>
	{
		private readonly int _normalizeTourneyNumber;

		/// <summary>
		/// importNumber goes into last_import_nmb: the current import number marks the summaries
		/// built.
		/// </summary>
		public SaveTournamentSummaryCopyIn(int importNumber)
			: base(ConnectionProvider.IConnectionProvider.ServerConnection, ConnectionProvider.IConnectionProvider.DatabaseName,
				"COPY tournament_summaries (tournament_id, room_id, summary, data, last_import_nmb) FROM STDIN (FORMAT BINARY)")
		{
			_normalizeTourneyNumber = importNumber;
		}

		protected override void WriteIntoStream(TournamentSummarySaveData data, NpgsqlBinaryImporter writer)
		{
			// The binary format carries no column names. The order and types of these writes must
			// match the column list in the COPY command, or rows are corrupted or rejected.
			writer.Write(data.ParseData.TournamentId, NpgsqlDbType.Bigint);
			writer.Write((short) data.ParseData.Room, NpgsqlDbType.Smallint);
			// CRLF becomes LF, so the stored text is the same whatever line endings the source
			// had.
			writer.Write(data.SummaryText.Replace("\r\n", "\n"), NpgsqlDbType.Text);
			// The data column holds the parse data serialized by ProtoHelper.
			writer.Write(ProtoHelper.SerializeToBytes(data.ParseData), NpgsqlDbType.Bytea);
			// Every row written by this instance gets the same import number.
			writer.Write(_normalizeTourneyNumber, NpgsqlDbType.Integer);
		}
	}
}
