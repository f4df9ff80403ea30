using Common;
using ZenreVex.ParseAndProcess.Entities;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Import
{
	public class SaveTournamentSummaryCopyIn : PgCopyIn<TournamentSummarySaveData>
	{
		private readonly string _normalizeTourneyNumber;

		/// <summary>
		/// Write order and types must match the COPY column list: id, room, text, serialized parse
		/// data, number.
		/// </summary>
		protected override void WriteIntoStream(TournamentSummarySaveData data, NpgsqlBinaryImporter writer)
		{
			writer.Write(data.ParseData.TournamentId, NpgsqlDbType.Bigint);
			writer.Write((short) data.ParseData.Room, NpgsqlDbType.Smallint);
			// Line endings are reduced to "\n" so the stored text is the same whatever line
			// endings the source had.
			writer.Write(data.SummaryText.Replace("\r\n", "\n"), NpgsqlDbType.Text);
			writer.Write(ProtoHelper.SerializeToBytes(data.ParseData), NpgsqlDbType.Bytea);
			writer.Write(_normalizeTourneyNumber, NpgsqlDbType.Integer);
		}
	}
}
