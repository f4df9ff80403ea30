using Common;
using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Registers the data view services: the saved report filters repository and the statistics
    /// popup service.
    /// </summary>
    public class DataViewModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance(new ReportFilterFileInfoRepository(new ReportFilterSaveLoad()));
            Workflow.RegisterInstance(new StatisticsPopupService());
        }
    }
}
