using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using Npgsql;
using NpgsqlTypes;
using HandEvaluator;

namespace ZenreVex.Import
{
	public class SavePsdCachePartialCopyIn : PgCopyIn<PlayerStatisticsData>
	{
		/// <summary>
		/// Write order must match the COPY column list: room, nickname, serialized stats, stat map,
		/// winnings summary, hand count.
		/// </summary>
		protected override void WriteIntoStream(PlayerStatisticsData psd, NpgsqlBinaryImporter writer)
		{
			writer.Write((int)psd.Player.Room, NpgsqlDbType.Integer);
			writer.Write(psd.Player.Nickname, NpgsqlDbType.Text);
			writer.Write(psd.SerializeToBytes(), NpgsqlDbType.Bytea);
			writer.Write(PsdStatMapHelper.GetMapBytes(psd), NpgsqlDbType.Bytea);
            writer.Write(psd.WinnningsSummary.SerializeToBytes(), NpgsqlDbType.Bytea);
			writer.Write(psd.WinnningsSummary.TotalHandsCount, NpgsqlDbType.Integer);
		}
	}
}
