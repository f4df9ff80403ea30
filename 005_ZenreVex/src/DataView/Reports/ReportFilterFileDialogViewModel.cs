/*
 * Backs the report-filter save, save-as and load commands. Each command reads the active filter
 * and its file path from the injected provider. It writes or reads filter files through the
 * ReportFilterFileInfoRepository taken from Workflow, then reports the result through one of three
 * events. Save falls back to save-as when the filter has no file yet, and save-as asks for a path
 * through IFileDialogs before writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView.Reports
{
    public class ReportFilterFileDialogViewModel : ObservableObject
    {
        /// <summary>
        /// Read fresh by every command, so each command acts on whichever filter and path are
        /// active at the moment it runs.
        /// </summary>
        private readonly IActiveReportFilterProvider _activeReportFilterProvider;
        /// <summary>
        /// Backing delegates for the three events below; null means no subscriber, and the command
        /// methods check for that before raising.
        /// </summary>
        private Action<ReportFilterFileInfo> filterSaved;
        private Action<ReportFilterSavedAsEventArgs> filterSavedAs;
        private Action<List<ReportFilterFileInfo>> filtersLoaded;
        private ICommand saveFilterCommand;
        private ICommand saveFilterAsCommand;
        private ICommand loadFiltersCommand;

        public ReportFilterFileDialogViewModel(IActiveReportFilterProvider activeReportFilterProvider)
        {
            _activeReportFilterProvider = activeReportFilterProvider;

            // Both save commands share CanSaveFilter, so they are enabled under the same
            // condition; loading has no predicate.
            SaveFilterCommand = new RelayCommand(SaveFilter, CanSaveFilter);
            SaveFilterAsCommand = new RelayCommand(SaveFilterAs, CanSaveFilter);
            LoadFiltersCommand = new RelayCommand(LoadFilters);
        }

        public event Action<ReportFilterFileInfo> FilterSaved
        {
            add
            {
                Action<ReportFilterFileInfo> action;
                Action<ReportFilterFileInfo> newValue;
                // Lock-free subscribe: read the delegate, build the combined one, and swap it in
                // only if the field still holds what was read. If another thread changed the field
                // meanwhile, CompareExchange returns the newer value and the loop retries with it.
                var currentValue = this.filterSaved;
                do
                {
                    action = currentValue;
                    newValue = (Action<ReportFilterFileInfo>) Delegate.Combine(action, value);
                    currentValue = Interlocked.CompareExchange(ref this.filterSaved, newValue, action);
                } while (currentValue != action);
            }
            remove
            {
                Action<ReportFilterFileInfo> action;

                Action<ReportFilterFileInfo> newValue;
                var currentValue = this.filterSaved;
                do
                {
                    action = currentValue;
                    // Same retry loop as add; Delegate.Remove yields null once the last handler is
                    // gone, which leaves the event with no subscribers.
                    newValue = (Action<ReportFilterFileInfo>) Delegate.Remove(action, value);
                    currentValue = Interlocked.CompareExchange(ref this.filterSaved, newValue, action);
                } while (currentValue != action);
            }
        }

        public event Action<ReportFilterSavedAsEventArgs> FilterSavedAs
        {
            add
            {
                Action<ReportFilterSavedAsEventArgs> action;
                Action<ReportFilterSavedAsEventArgs> newValue;
                var currentValue = this.filterSavedAs;
                do
                {
                    action = currentValue;
                    newValue = (Action<ReportFilterSavedAsEventArgs>) Delegate.Combine(action, value);
                    currentValue = Interlocked.CompareExchange(ref this.filterSavedAs, newValue, action);
                } while (currentValue != action);
            }
            remove
            {
                Action<ReportFilterSavedAsEventArgs> action;

                Action<ReportFilterSavedAsEventArgs> newValue;
                var currentValue = this.filterSavedAs;
                do
                {
                    action = currentValue;
                    newValue = (Action<ReportFilterSavedAsEventArgs>) Delegate.Remove(action, value);
                    currentValue = Interlocked.CompareExchange(ref this.filterSavedAs, newValue, action);
                } while (currentValue != action);
            }
        }

        public event Action<List<ReportFilterFileInfo>> FiltersLoaded
        {
            add
            {
                Action<List<ReportFilterFileInfo>> action;
                Action<List<ReportFilterFileInfo>> newValue;
                var currentValue = this.filtersLoaded;
                do
                {
                    action = currentValue;
                    newValue = (Action<List<ReportFilterFileInfo>>) Delegate.Combine(action, value);
                    currentValue = Interlocked.CompareExchange(ref this.filtersLoaded, newValue, action);
                } while (currentValue != action);
            }
            remove
            {
                Action<List<ReportFilterFileInfo>> action;

                Action<List<ReportFilterFileInfo>> newValue;
                var currentValue = this.filtersLoaded;
                do
                {
                    action = currentValue;
                    newValue = (Action<List<ReportFilterFileInfo>>) Delegate.Remove(action, value);
                    currentValue = Interlocked.CompareExchange(ref this.filtersLoaded, newValue, action);
                } while (currentValue != action);
            }
        }

        public ICommand SaveFilterCommand
        {
            get { return saveFilterCommand; }
            set { saveFilterCommand = value; }
        }

        public ICommand SaveFilterAsCommand
        {
            get { return saveFilterAsCommand; }
            set { saveFilterAsCommand = value; }
        }

        public ICommand LoadFiltersCommand
        {
            get { return loadFiltersCommand; }
            set { loadFiltersCommand = value; }
        }

        // save - if a file is loaded, save directly into it
        private void SaveFilter()
        {
            // A direct save needs a filter, a known path and a subscriber. For example, a filter
            // loaded from a .repf path is rewritten to that same path with no dialog, and the
            // returned info goes to FilterSaved.
            if (_activeReportFilterProvider.ActiveFilter != null && _activeReportFilterProvider.ActiveFilterFilePath != null && filterSaved != null)
            {
                filterSaved(Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Save(_activeReportFilterProvider.ActiveFilterFilePath, _activeReportFilterProvider.ActiveFilter));
                return;
            }
            // With a filter and a path, reaching here means only the FilterSaved subscriber was
            // missing, so nothing is written; with a filter but no path, the save-as dialog runs
            // instead.
            if (_activeReportFilterProvider.ActiveFilter == null || _activeReportFilterProvider.ActiveFilterFilePath != null)
                return;
            SaveFilterAs();
        }

        // save as - shows a file-dialog
        private void SaveFilterAs()
        {
            if (_activeReportFilterProvider.ActiveFilter == null)
                return;
            // The current path, possibly null, seeds the dialog, and the extension argument
            // becomes .repf; a null result ends the command without writing anything.
            string str =
                Workflow.GetOrThrow<IFileDialogs>()
                    .ChooseFileToSave(_activeReportFilterProvider.ActiveFilterFilePath, "." + "repf");
            if (str == null)
                return;
            // The file is written while the args are built, before any listener runs, so it is
            // saved even when FilterSavedAs has no subscriber. PreviousPath is null for a filter
            // that never had a file.
            var args = new ReportFilterSavedAsEventArgs()
            {
                NewPath = str,
                PreviousPath = _activeReportFilterProvider.ActiveFilterFilePath,
                ReportFilterFileInfo =
                    Workflow.GetOrThrow<ReportFilterFileInfoRepository>()
                        .Save(str, _activeReportFilterProvider.ActiveFilter)
            };
            if (filterSavedAs != null)
                filterSavedAs(args);
        }

        // load - opens a file-dialog & load selected files
        private void LoadFilters()
        {
            // The format call produces Report Filters (*.repf)|*.repf|All files (*.*)|*.*,
            // offering .repf files first and any file as the second choice.
            List<string> files =
                Workflow.GetOrThrow<IFileDialogs>()
                    .ChooseFiles(true, string.Format("Report Filters (*{0})|*{1}|All files (*.*)|*.*", ".repf", ".repf"));
            if (files == null)
                return;
            // Each chosen path is read through the repository; with ReportFilterSaveLoad behind
            // it, Get yields null for a file that is absent or gives no filter, and the results
            // pass through NotNull before listing.
            var filters = files.Select(x => Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Get(x)).NotNull().ToList();
            if (filtersLoaded != null)
                filtersLoaded(filters);
        }

        /// <summary>
        /// Saving is allowed only when a filter is active and its HitsAllHands check is false.
        /// </summary>
        private bool CanSaveFilter()
        {
            return _activeReportFilterProvider.ActiveFilter != null && !_activeReportFilterProvider.ActiveFilter.HitsAllHands();
        }

        private bool CanLoadFilter()
        {
            return _activeReportFilterProvider.ActiveFilter != null && !_activeReportFilterProvider.ActiveFilter.HitsAllHands();
        }
    }
}
