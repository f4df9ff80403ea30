namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Stores built range reports, each under its report's id.
    /// </summary>
    public interface IRangeResearchDbService
    {
        /// <summary>
        /// Stores the result, replacing any result stored for the same report.
        /// </summary>
        void SaveReport(RangeReportResult result);

        /// <summary>
        /// Rewrites the summary of a stored result.
        /// </summary>
        void SaveReportHeader(RangeReportResultHeader header);

        /// <summary>
        /// The summary of the report's stored result; null when there is none.
        /// </summary>
        RangeReportResultHeader GetReportHeader(int reportId);

        /// <summary>
        /// The data of the report's stored result; null when there is none.
        /// </summary>
        RangeReportData GetReportData(int reportId);

        void DeleteReport(int reportId);
    }
}
