/*
 * Writes a report filter to the path named in its file info and reads it back, using
 * SaveLoadObjectProto for the serialized form.
 */
using System;
using System.IO;
using Common;

namespace ZenreVex.DataView.Reports
{
    public class ReportFilterSaveLoad : IReportFilterSaveLoad
    {
        public void Save(ReportFilterFileInfo filter)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            if (string.IsNullOrWhiteSpace(filter.FileName))
                throw new ArgumentException("ReportFilterFileInfo should have FileName until it can be saved");

            // The target folder is created first, so saving into a directory that does not exist
            // yet still reaches the write.
            DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(filter.FileName));

            new SaveLoadObjectProto().TrySaveObject(filter.FileName, filter.Filter);
        }

        public ReportFilterFileInfo Load(string path)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            // A missing file and a file that yields no filter both return null rather than
            // throwing; only a null path throws.
            if (!File.Exists(path))
                return null;

            var filter = new SaveLoadObjectProto().TryLoadObject<ReportFilter>(path);

            if (filter == null)
                return null;

            return new ReportFilterFileInfo { Filter = filter, FileName = path };
        }
    }
}
