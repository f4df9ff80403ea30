namespace ZenreVex.DataView
{
    /// <summary>
    /// The filter a report applies now and the file it came from (null for a custom filter).
    /// </summary>
    public interface IActiveReportFilterProvider
    {
        ReportFilter ActiveFilter { get; }

        string ActiveFilterFilePath { get; }
    }
}
