using System;
using Common;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Keeps built range reports in the reports table of the database: one row per report id,
    /// the summary and the data each as protobuf-net bytes.
    /// </summary>
    public class RangeResearchDbService : IRangeResearchDbService
    {
        public void SaveReport(RangeReportResult result)
        {
            var reportId = result.Header.Report.Id;

            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                using (var cmd = new NpgsqlCommand("DELETE FROM reports WHERE report_id = @report_id", conn, transaction))
                {
                    cmd.Parameters.AddWithValue("report_id", reportId);
                    cmd.ExecuteNonQuery();
                }

                using (var cmd = new NpgsqlCommand("INSERT INTO reports (report_id, header, data) VALUES (@report_id, @header, @data)", conn, transaction))
                {
                    cmd.Parameters.AddWithValue("report_id", reportId);
                    cmd.Parameters.AddWithValue("header", NpgsqlDbType.Bytea, result.Header.SerializeToBytes());
                    cmd.Parameters.AddWithValue("data", NpgsqlDbType.Bytea, result.Data != null ? (object)result.Data.SerializeToBytes() : DBNull.Value);
                    cmd.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }

        public void SaveReportHeader(RangeReportResultHeader header)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("UPDATE reports SET header = @header WHERE report_id = @report_id", conn))
            {
                cmd.Parameters.AddWithValue("report_id", header.Report.Id);
                cmd.Parameters.AddWithValue("header", NpgsqlDbType.Bytea, header.SerializeToBytes());
                cmd.ExecuteNonQuery();
            }
        }

        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            var bytes = ReadColumn("header", reportId);
            return bytes == null ? null : bytes.Deserialize<RangeReportResultHeader>();
        }

        public RangeReportData GetReportData(int reportId)
        {
            var bytes = ReadColumn("data", reportId);
            return bytes == null ? null : bytes.Deserialize<RangeReportData>();
        }

        public void DeleteReport(int reportId)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("DELETE FROM reports WHERE report_id = @report_id", conn))
            {
                cmd.Parameters.AddWithValue("report_id", reportId);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The bytes of the report's column ("header" or "data"); null when the report has no row
        /// or the column is empty.
        /// </summary>
        private static byte[] ReadColumn(string column, int reportId)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand($"SELECT {column} FROM reports WHERE report_id = @report_id", conn))
            {
                cmd.Parameters.AddWithValue("report_id", reportId);
                var value = cmd.ExecuteScalar();
                return value == null || value is DBNull ? null : (byte[])value;
            }
        }
    }
}
