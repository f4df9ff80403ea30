namespace ZenreVex.DataView
{
    /// <summary>
    /// Turns a report row's group key into the text shown in the first column.
    /// </summary>
    public interface IReportRowTitleConverter
    {
        string Convert(object rowTitle);

        bool CanConvert(object rowTitle);
    }
}
