/*
 * Keeps a list of recent report filters for a dialog, wrapping each ReportFilterFileInfo in a view
 * model, with the most recently switched-to filter at index 0. Outside code reports switches,
 * renames and loads through the Handle methods, and a switch moves its filter to the front and
 * trims the list to MaxLastFiltersCount. The navigation and activate commands set ActiveFilter and
 * raise UserChangedSelectedFilter with the chosen model. While they do, a flag makes
 * HandleActiveFilterSwitched return early, so user navigation never reorders the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Config;
using Common;


#region Using Directives
using CT = System.Int32;

#endregion


namespace ZenreVex.DataView.Reports
{
	public class ReportLastFiltersDialogViewModel : ObservableObject
	{
		#region Fields
		/// <summary>
		/// Holds the position of ActiveFilter in LastFilters and is refreshed only when
		/// ActiveFilter changes. It is null when nothing is active and -1 if the active view model
		/// is not in the list.
		/// </summary>
		private CT? SelectedIndex = null;
		#endregion



		#region Properties
		public int MaxLastFiltersCount
		{
			get
			{
				return ConfigReports.I.MaxLastFiltersCount;
			}
			set
			{
				// Each set also calls Save, so a changed maximum is stored at once.
				ConfigReports.I.MaxLastFiltersCount = value;
				ConfigReports.I.Save();
			}
		}



		public event Action<ReportFilterFileInfo> UserChangedSelectedFilter;

		private ObservableCollection<ReportFilterFileInfoViewModel> mLastFilters;

		public ObservableCollection<ReportFilterFileInfoViewModel> LastFilters
		{
			get
			{

				return mLastFilters;
			}
			set
			{
				mLastFilters = value;
				RaisePropertyChanged(nameof(LastFilters));
			}
		}

		private ReportFilterFileInfoViewModel mActiveFilter;

		public ReportFilterFileInfoViewModel ActiveFilter
		{
			get
			{
				return mActiveFilter;
			}
			set
			{
				if (mActiveFilter == value)
					return;

				var previouslyActiveFilter = mActiveFilter;
				mActiveFilter = value;

				if (previouslyActiveFilter == value)
					return;

				UserChangedActiveFilter(previouslyActiveFilter, value);
			}
		}

		private bool mContainsMultipleFilters;

		public bool ContainsMultipleFilters
		{
			get
			{
				return mContainsMultipleFilters;
			}
			set
			{
				mContainsMultipleFilters = value;
				RaisePropertyChanged(nameof(ContainsMultipleFilters));
			}
		}



		public ICommand NextFilterCommand { get; set; }

		public ICommand PreviousFilterCommand { get; set; }


		public RelayCommand<ReportFilterFileInfoViewModel> ActivateFilterCommand { get; set; }
		#endregion



		public ReportLastFiltersDialogViewModel()
		{
			LastFilters = new ObservableCollection<ReportFilterFileInfoViewModel>();
			LastFilters.CollectionChanged += LastFilters_CollectionChanged;

			// Next moves toward index 0 and is enabled by CanNavToPrevious, while Previous moves
			// toward the end and is enabled by CanNavToNext.
			NextFilterCommand = new RelayCommand(OnNextFilterCommand, CanNavToPrevious);
			PreviousFilterCommand = new RelayCommand(OnPreviousFilterCommand, CanNavToNext);
			ActivateFilterCommand = new RelayCommand<ReportFilterFileInfoViewModel>(ActivateFilter);
		}

		#region Methods
		/// <summary>
		/// Set only while a command changes the active filter and raises UserChangedSelectedFilter,
		/// so HandleActiveFilterSwitched calls coming from those handlers are ignored.
		/// </summary>
		private bool IsUserInitiatedNavigation;

		private void OnNextFilterCommand()
		{
			IsUserInitiatedNavigation = true;

			if (LastFilters.Count > 0 && SelectedIndex != null && SelectedIndex >= 1)
			{
				ActiveFilter = LastFilters[SelectedIndex.Value - 1];
				UserChangedSelectedFilter?.Invoke(ActiveFilter.Model);
			}

			IsUserInitiatedNavigation = false;
		}

		private void OnPreviousFilterCommand()
		{
			IsUserInitiatedNavigation = true;

			// Allowed when nothing is selected, which picks entry 0, or when a later entry exists.
			// For example, with 3 entries and index 1 it selects entry 2.
			if (LastFilters.Count > 0 && !(SelectedIndex != null && LastFilters.Count <= SelectedIndex + 1))
			{
				ActiveFilter = LastFilters[(SelectedIndex + 1) ?? 0];
				UserChangedSelectedFilter?.Invoke(ActiveFilter.Model);
			}

			IsUserInitiatedNavigation = false;
		}

		private void ActivateFilter(ReportFilterFileInfoViewModel filterVM)
		{
			IsUserInitiatedNavigation = true;
			ActiveFilter = filterVM;
			UserChangedSelectedFilter?.Invoke(ActiveFilter.Model);
			IsUserInitiatedNavigation = false;
		}

		#region Data Changed Handlers (internal)

		/// <summary>
		/// Example: with [A, B, C] and a switch to C, the view model for C is removed and a new one
		/// is inserted at 0, giving [C, A, B]. It becomes active at index 0, and then the tail
		/// beyond the maximum is trimmed.
		/// </summary>
		public void HandleActiveFilterSwitched(ReportFilterFileInfo filter)
		{
			if (IsUserInitiatedNavigation)
				return;

			if (filter == null)
			{
				ActiveFilter = null;
				return;
			}

			RemoveFilter(filter);

			ActiveFilter = MakeActiveFilter(filter, 0);
			RemoveFiltersOutOfRange();
		}

		public void HandleFilterFileNameChanged(ReportFilterFileInfo filter, string previousPath)
		{
			this.GetFilterVMByFilterPath(previousPath)?.OnModelChanged(filter);
		}

		/// <summary>
		/// Raises the saved maximum so that every loaded filter fits, then inserts each at 0 in
		/// reverse order, so the list ends in input order. A duplicate keeps one entry, at the
		/// position of its first occurrence, and no filter is made active.
		/// </summary>
		public void HandleFiltersLoaded(List<ReportFilterFileInfo> filters)
		{
			if (filters.Count > MaxLastFiltersCount)
			{
				MaxLastFiltersCount = filters.Count;
			}

			var mostRecentFirst = filters.ToList();
			mostRecentFirst.Reverse();
			mostRecentFirst.ForEach(x =>
			{
				RemoveFilter(x);
				MakeActiveFilter(x, 0);
			});
		} 
		#endregion

		#region Proper Logic
		private void UserChangedActiveFilter(ReportFilterFileInfoViewModel previouslyActiveFilter, ReportFilterFileInfoViewModel newActiveFilter)
		{
			// Clears every flag first so that at most the new filter stays selected.
			LastFilters.ForEach(x => x.IsSelected = false);

			if (newActiveFilter != null)
				newActiveFilter.IsSelected = true;

			SelectedIndex = (newActiveFilter == null) ? (int?)null : LastFilters.IndexOf(newActiveFilter);
		}

		private ReportFilterFileInfoViewModel GetFilterVM(ReportFilterFileInfo filter)
		{
			// Matches by object.Equals on the model, not by view model identity.
			return this.LastFilters.FirstOrDefault(x => object.Equals(x.Model, filter));
		}

		private ReportFilterFileInfoViewModel GetFilterVMByFilterPath(string filterFilePath)
		{
			return this.LastFilters.FirstOrDefault(x => x.FileName == filterFilePath);
		}

		/// <summary>
		/// A one-argument call binds to this overload rather than to the one with the optional
		/// index, so it appends at the end.
		/// </summary>
		private ReportFilterFileInfoViewModel MakeActiveFilter(ReportFilterFileInfo filter)
		{
			return this.MakeActiveFilter(filter, LastFilters.Count);
		}

		private ReportFilterFileInfoViewModel MakeActiveFilter(ReportFilterFileInfo filter, int atIndex = 0)
		{
			var filterModel = new ReportFilterFileInfoViewModel(filter);
			LastFilters.Insert(atIndex, filterModel);
			return filterModel;
		}

		private void RemoveFiltersOutOfRange()
		{
			if (LastFilters.Count > MaxLastFiltersCount)
			{
				// Passes the excess count, so 12 entries with a maximum of 10 gives 2.
				LastFilters.RemoveLast(LastFilters.Count - MaxLastFiltersCount);
			}
		}

		private bool RemoveFilter(ReportFilterFileInfo filter)
		{
			var filterVM = GetFilterVM(filter);

			if (filterVM != null)
			{
				LastFilters.Remove(filterVM);
				return true;
			}

			return false;
		}

		private bool CanNavToPrevious()
		{
			int? indexToDecrement = SelectedIndex;

			if (LastFilters.Count <= 1)
				return false;

			// A null SelectedIndex compares as false, so having no selection disables this
			// command.
			return indexToDecrement > 0;

		}

		private bool CanNavToNext()
		{
			if (LastFilters.Count <= 1)
				return false;
			else if (SelectedIndex == null)
				return true;

			// For example, with 3 entries, index 1 gives 3 > 2, which is true, and index 2 gives
			// false.
			return LastFilters.Count > SelectedIndex + 1;
		}

		/// <summary>
		/// Runs on every change to the collection that the constructor created.
		/// </summary>
		private void LastFilters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ContainsMultipleFilters = LastFilters.Count > 1;
		}

		#endregion

		#endregion
	}
}
