/*
 * Turns paths and filters into ReportFilterFileInfo objects, handing the actual reading and
 * writing to the injected IReportFilterSaveLoad.
 */
using System.Collections.Generic;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// This class is needed to persist known report filter file infos
    /// </summary>
    public class ReportFilterFileInfoRepository
    {
        private readonly IReportFilterSaveLoad reportFilterSaveLoad;
        public Dictionary<string, ReportFilterFileInfo> FileInfos;
        private object locker;

        public ReportFilterFileInfoRepository(IReportFilterSaveLoad reportFilterSaveLoad)
        {
            this.reportFilterSaveLoad = reportFilterSaveLoad;
            FileInfos = new Dictionary<string, ReportFilterFileInfo>();
            locker = new object();
        }

        public ReportFilterFileInfo Get(string path)
        {
            // Passes the loader's result through unchanged, so callers must be ready for null,
            // which ReportFilterSaveLoad returns for unusable paths.
            return reportFilterSaveLoad.Load(path);
        }

        public ReportFilterFileInfo Save(string path, ReportFilter filter)
        {
            // A fresh info pairs the path with the filter and is returned only after the loader's
            // Save completes, so an exception there leaves the caller without one.
            var fileInfo = new ReportFilterFileInfo { Filter = filter, FileName = path };
            reportFilterSaveLoad.Save(fileInfo);
            return fileInfo;
        }
    }
}
