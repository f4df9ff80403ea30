/*
 * Streams PlayerStatisticsData objects into player_pdi using PostgreSQL binary COPY through the
 * base PgCopyIn class, with the server connection and database name taken from ConnectionProvider.
 * WriteIntoStream writes one row per object. Its six values must follow the column order of the
 * COPY statement: room id, nickname, serialized statistics, stat map, winnings summary and hand
 * count.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Import
{
	public class SavePsdCachePartialCopyIn : PgCopyIn<PlayerStatisticsData>
	{
		/// <summary>
		/// Adds rows to player_pdi; a player may get several rows, which are merged when read.
		/// </summary>
		public SavePsdCachePartialCopyIn()
			: base(ConnectionProvider.IConnectionProvider.ServerConnection, ConnectionProvider.IConnectionProvider.DatabaseName,
				"COPY player_pdi (room_id, nickname, pdi, pdi_map, winnings_summary, hands_count) FROM STDIN (FORMAT BINARY)")
		{
		}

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
