/*
 * Carries a saved-as filter together with its new path and any previous path.
 */
namespace ZenreVex.DataView.Reports
{
    public class ReportFilterSavedAsEventArgs
    {
        public ReportFilterFileInfo ReportFilterFileInfo;
        public string PreviousPath;
        public string NewPath;
    }
}
