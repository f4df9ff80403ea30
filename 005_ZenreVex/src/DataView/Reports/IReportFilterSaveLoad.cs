namespace ZenreVex.DataView.Reports
{
    public interface IReportFilterSaveLoad
    {
        void Save(ReportFilterFileInfo filter);

        ReportFilterFileInfo Load(string path);
    }
}
