/*
 * Holds the report filters in use at runtime and rebuilds them from ReportFiltersStateInfo, the
 * protobuf form that stores file paths instead of loaded filters. Load resolves each stored path
 * through the repository.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView.Reports
{
    public class ReportFiltersState
    {
        public ReportFilter CustomFilter;
        public ReportFilterFileInfo ActiveFileFilter;
        public List<ReportFilterFileInfo> LastFilters;

        public ReportFilter ActiveFilter
        {
            // A custom filter takes precedence; the file filter applies only when no custom filter
            // is set.
            get { return CustomFilter ?? ActiveFileFilter?.Filter; }
        }

        public bool IsCustomFilterSelected
        {
            get { return CustomFilter != null; }
        }

        public bool IsEmpty
        {
            get { return CustomFilter == null && ActiveFileFilter?.Filter == null; }
        }

        public static ReportFiltersState Load(ReportFiltersStateInfo filtersStateInfo)
        {
            // A null info gives a state with every field null, including LastFilters.
            if (filtersStateInfo == null)
                return new ReportFiltersState();

            var rep = Workflow.GetOrThrow<ReportFilterFileInfoRepository>();
            var reportFiltersState = new ReportFiltersState
            {
                CustomFilter = filtersStateInfo.CustomFilter,
                ActiveFileFilter = filtersStateInfo.ActiveFilterFile != null
                    ? rep.Get(filtersStateInfo.ActiveFilterFile)
                    : null,
                LastFilters =
                    filtersStateInfo.LastFiltersFiles.NotNull()
                        .Select(x => rep.Get(x))
                        .NotNull()
                        .ToList()
            };

            // An info can come back without a filter; dropping it keeps ActiveFileFilter null
            // whenever it has nothing to apply, consistent with IsEmpty.
            if(reportFiltersState.ActiveFileFilter != null && reportFiltersState.ActiveFileFilter.Filter == null)
                reportFiltersState.ActiveFileFilter = null;

            return reportFiltersState;
        }
    }

    [ProtoContract]
    public class ReportFiltersStateInfo
    {
        /// <summary>
        /// The ProtoMember numbers define the stored format, so renumbering them stops previously
        /// saved states from reading back correctly.
        /// </summary>
        [ProtoMember(1)]
        public ReportFilter CustomFilter;

        [ProtoMember(2)]
        public string ActiveFilterFile;

        [ProtoMember(3)]
        public List<string> LastFiltersFiles;
    }
}
