namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built range report: its summary and its data.
    /// </summary>
    public class RangeReportResult
    {
        public RangeReportResultHeader Header { get; set; }

        public RangeReportData Data { get; set; }
    }
}
