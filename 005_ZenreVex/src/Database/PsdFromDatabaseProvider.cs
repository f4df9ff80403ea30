/*
 * Loads a player's statistics by reading every stored serialized record for a nickname and room,
 * then merging them into one PlayerStatisticsData. The instance GetPsd queries player_pdi and
 * collects the raw column values. It then hands them to the static GetPsd, which deserializes each
 * record with the optional protobuf model and folds later records into the first one. The time
 * taken and the byte count are logged around the load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataModel.Db;
using ZenreVex.Poker;
using ProtoBuf.Meta;
using Gurock.SmartInspect;

namespace ZenreVex.Database
{
    public class PsdFromDatabaseProvider : IPlayerStatisticsDataProvider
    {
        public bool IgnoreReportData = false;
        public RuntimeTypeModel PsdProtoModel = null;

        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            LogSessions.Database.EnterMethod($"PsdFromDatabaseProvider.FindPsd({player})");
            var sw = Stopwatch.StartNew();
            var pdis = new List<object>();
            using (var co = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("select pdi from player_pdi where nickname = @nickname and room_id = @room_id", co))
            {
                // A null nickname is sent as DBNull; SQL equality with NULL is never true, so no
                // rows match and the method returns null.
                cmd.Parameters.AddWithValue("nickname", (object)player.Nickname ?? DBNull.Value);
                cmd.Parameters.AddWithValue("room_id", (int)player.Room);
                using (var dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                        pdis.Add(dr[0]);
                }
            }
            var psd = GetPsd(pdis.ToArray(), out var bytesCount, IgnoreReportData, PsdProtoModel);
            sw.Stop();
            LogSessions.Database.LogMessage($"Loading {bytesCount} bytes for {sw.Elapsed}");
            LogSessions.Database.LeaveMethod($"PsdFromDatabaseProvider.FindPsd({player})");
            // The speed is skipped when nothing was read; for example, 2,000,000 bytes in 0.5 s
            // would be logged as 4 mb/sec.
            if(bytesCount > 0)
                LogSessions.Database.WatchDouble("Psd load speed mb/sec", bytesCount / 1000000.0 / sw.Elapsed.TotalSeconds);
            return psd;
        }

        /// <summary>
        /// Each array element must be a byte[]. An empty array returns null with bytesCount 0.
        /// </summary>
        public static PlayerStatisticsData GetPsd(object[] pdiArray, out int bytesCount, bool ignoreReportData = false, RuntimeTypeModel psdProtoModel = null)
        {
            try
            {
                PlayerStatisticsData psd = null;
                List<ReportHandData> reportDatas = new List<ReportHandData>();

                List<ReportHandData> allTourneyData;
                allTourneyData = new List<ReportHandData>();
                bytesCount = 0;

                foreach (var myPdi in pdiArray)
                {
                    bytesCount += ((byte[]) myPdi).Length;
                    var player = ProtoHelper.Deserialize<PlayerStatisticsData>((byte[]) myPdi, psdProtoModel);
                    // The first record becomes the base that later records are merged into; the
                    // continue also skips the report-data collection below for that record.
                    if (psd == null)
                    {
                        psd = player;
                        continue;
                    }

                    psd.AddData(player, false);

                    // Records with no report data, or any record when ignoreReportData is set,
                    // still have their statistics merged above.
                    if(player.ReportData == null || ignoreReportData)
                        continue;

                    if (player.ReportData.CashDatas.Count > 0)
                        reportDatas.AddRange(player.ReportData.CashDatas);
                    if (player.ReportData.TourneysDatas.Count > 0)
                        allTourneyData.AddRange(player.ReportData.TourneysDatas);
                }

                // Cash and tourney report rows from all merged records are added in a single call
                // after the loop.
                if (psd != null && !ignoreReportData)
                    psd.AddReportData(reportDatas, allTourneyData);

                return psd;
            }
            catch (Exception ex)
            {
                // Any failure, such as a bad cast or a deserialization error, is rethrown with the
                // original exception kept as the inner exception.
                throw new InvalidOperationException(
                    "Failed to read player's statistics data from the database. Please, rebuild stats or create new database.",
                    ex);
            }
        }
    }
}
