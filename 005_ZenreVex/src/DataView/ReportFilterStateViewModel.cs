/*
 * Keeps the report filter state behind a filter bar: an editable filter view model, a list of
 * removable cells (one per criterion that differs from a default filter), and whether the filter
 * comes from a saved file or is custom. The apply, reset and remove-cell commands, popup closing,
 * and events from the file and recent-files dialogs all lead to SetCustomFileFilter or
 * SetLastFilterFromFile. Each sets ActiveFileFilter and then calls SetReportFilter.
 * SetReportFilter compares the new filter with a clone of the last accepted one, rebuilds the
 * cells, updates the editor and sends a state snapshot to the listener. Three flags are set around
 * nested calls to stop re-entry and to skip selected steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;
using Microsoft.Practices.Prism;

namespace ZenreVex.DataView
{
	public class ReportFilterStateViewModel: ObservableObject, IActiveReportFilterProvider
	{
		/// <summary>
		/// Gets a state snapshot each time SetReportFilter accepts a filter.
		/// </summary>
		private readonly IReportFiltersStateChangedObserver mReportFiltersStateListener;

		/// <summary>
		/// Created on first use, then refilled and handed out again on every later notification.
		/// </summary>
		private ReportFiltersStateInfo mReportFiltersStateInfo;
		/// <summary>
		/// True during a reset, so closing the popup does not apply the editor's filter again.
		/// </summary>
		private bool mIsFiltersRestoring;
		/// <summary>
		/// True while applying the editor's filter. It stops the popup-close handler from applying
		/// a second time, and stops SetReportFilter from pushing the filter back into the editor it
		/// was read from.
		/// </summary>
		private bool mIsFilterSelecting;
		/// <summary>
		/// True while a cell is removed, so SetReportFilter keeps the cell list, which already
		/// lacks that cell.
		/// </summary>
		private bool mIsCurrentFilterChanged;
		/// <summary>
		/// Clone of the last accepted filter, null until one is accepted. IsReportFilterInit
		/// compares against it, and as a clone it is not changed by later edits to the accepted
		/// instance.
		/// </summary>
		private ReportFilter mCurrentFilter;
		/// <summary>
		/// Selected saved filter file; null means the custom filter is in use.
		/// </summary>
		private ReportFilterFileInfo mActiveFilterFile;
		private ReportFilterViewModel mReportFilter;
		private ObservableCollection<ReportFilterCellViewModel> mFilterCells;

		private ReportFilterFileDialogViewModel mFileDialog;
		private ReportLastFiltersDialogViewModel mLastFiltersDialog;

		private bool mIsPopupOpened;
		private RelayCommand<ReportFilterCellViewModel> mRemoveFilterCellCommand;
		/// <summary>
		/// The accepted filter instance itself, while mCurrentFilter holds a clone of it.
		/// </summary>
		private ReportFilter mActiveFilter;

		/// <summary>
		/// Wires the file and recent-files dialogs, then restores the saved state: the recent
		/// files, and either the active file or the custom filter. The listener is told about the
		/// restored filter like about any other change.
		/// </summary>
		public ReportFilterStateViewModel(IReportFiltersStateChangedObserver reportFiltersStateListener, ReportFiltersState state)
		{
			mReportFiltersStateListener = reportFiltersStateListener;

			FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
			RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(OnRemoveFilterCellCommand);

			FileDialog = new ReportFilterFileDialogViewModel(this);
			FileDialog.FilterSaved += OnFilterFileUpdated;
			FileDialog.FilterSavedAs += OnFilterSavedAs;
			FileDialog.FiltersLoaded += OnLastFiltersFilesListLoaded;

			LastFiltersDialog = new ReportLastFiltersDialogViewModel();
			LastFiltersDialog.UserChangedSelectedFilter += OnApplyFilePath;

			ReportFilter = new ReportFilterViewModel(new ReportFilter(), true);

			if (state == null)
				return;

			if (state.LastFilters != null && state.LastFilters.Count > 0)
				LastFiltersDialog.HandleFiltersLoaded(state.LastFilters);

			if (state.ActiveFileFilter != null)
				SetLastFilterFromFile(state.ActiveFileFilter);
			else if (state.CustomFilter != null)
				SetCustomFileFilter(state.CustomFilter);
		}
		
		public bool IsCustomFilterSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => ActiveFileFilter == null;
		}

		public ReportFilterFileInfo ActiveFileFilter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => mActiveFilterFile;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Compares references, so assigning the same file again neither raises
				// PropertyChanged nor notifies the recent-files dialog.
				if (mActiveFilterFile != value)
				{
					mActiveFilterFile = value;
					RaisePropertyChanged(nameof(ActiveFileFilter));
					OnActiveFileFilterChanged(value);
				}
			}
		}
		
		public ReportFilterViewModel ReportFilter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => mReportFilter;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mReportFilter = value;
				RaisePropertyChanged(nameof(ReportFilter));
			}
		}
		
		public ObservableCollection<ReportFilterCellViewModel> FilterCells
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => mFilterCells;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mFilterCells = value;
				RaisePropertyChanged(nameof(FilterCells));
			}
		}

		public ReportFilterFileDialogViewModel FileDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => mFileDialog;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mFileDialog = value;
				RaisePropertyChanged(nameof(FileDialog));
			}
		}

		public ReportLastFiltersDialogViewModel LastFiltersDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => mLastFiltersDialog;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mLastFiltersDialog = value;
				RaisePropertyChanged(nameof(LastFiltersDialog));
			}
		}

		public bool IsPopupOpened
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => mIsPopupOpened;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// PropertyChanged is raised even when the value does not change, but the handler
				// only runs on a real change. In that case !value equals the old value.
				var oldValue = mIsPopupOpened;
				mIsPopupOpened = value;
				RaisePropertyChanged(nameof(IsPopupOpened));

				if (oldValue != value)
				{
					OnIsFilterPopupOpenedChanged(!value, value);
				}
			}
		}
		
		public ICommand ApplyFilterCommand
		{
			// Each read builds a new RelayCommand around OnApplyFilterCommand.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => new RelayCommand(OnApplyFilterCommand);
		}
	
		public ICommand ResetFilterCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => new RelayCommand(OnResetFilterCommand);
		}

		public ReportFilter ActiveFilter
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => mActiveFilter;
			[MethodImpl(MethodImplOptions.NoInlining)] private set => mActiveFilter = value;
		}

		public string ActiveFilterFilePath
		{ 
			// Null while the custom filter is active.
			[MethodImpl(MethodImplOptions.NoInlining)] get => ActiveFileFilter?.FileName;
		}

		public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => mRemoveFilterCellCommand;
			[MethodImpl(MethodImplOptions.NoInlining)] set => mRemoveFilterCellCommand = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnResetFilterCommand()
		{
			// While this flag is set, closing the popup skips its apply. SetCustomFileFilter()
			// then clears the filter, or does nothing if no filter was applied.
			mIsFiltersRestoring = true;

			IsPopupOpened = false;
			SetCustomFileFilter();
			
			mIsFiltersRestoring = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnApplyFilterCommand()
		{
			// Set before the popup is closed, so OnIsFilterPopupOpenedChanged returns early
			// instead of running this method a second time.
			mIsFilterSelecting = true;

			IsPopupOpened = false;

			var reportFilter = ReportFilter?.GetModel();
			// The editor's filter is taken only if it differs from the applied one. With nothing
			// applied yet, it is taken only if it is non-null and does not hit all hands.
			if (IsReportFilterInit(reportFilter))
			{
				SetCustomFileFilter(reportFilter);
			}
			mIsFilterSelecting = false;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRemoveFilterCellCommand(ReportFilterCellViewModel removedFilterCell)
		{
			// The cell is removed here first. The flag makes SetReportFilter leave the remaining
			// cells as they are rather than rebuilding them.
			mIsCurrentFilterChanged = true;

			FilterCells.Remove(removedFilterCell);
			
			var reportFilter = ReportFilter.GetModel();
			// Resets the removed criterion on the editor's model. The edited filter no longer
			// matches any file, so the file selection is dropped.
			removedFilterCell.ClearValueAction.Invoke(reportFilter);
			ActiveFileFilter = null;

			// The setter only notifies the dialog when the value changes. This call also covers
			// the case where no file was active.
			LastFiltersDialog.HandleActiveFilterSwitched(null);
			SetCustomFileFilter(reportFilter);

			mIsCurrentFilterChanged = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnIsFilterPopupOpenedChanged(
			bool oldValue,
			bool newValue
			)
		{
			// Only a close matters. Closing the popup by any means other than the apply or reset
			// commands applies the editor's filter, as the apply command does.
			if (newValue)
			{
				return;
			}

			if (mIsFilterSelecting || mIsFiltersRestoring)
			{
				return;
			}

			OnApplyFilterCommand();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnActiveFileFilterChanged(ReportFilterFileInfo newIndex)
		{
			// Passes the property, which already holds the new value.
			LastFiltersDialog.HandleActiveFilterSwitched(ActiveFileFilter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLastFiltersFilesListLoaded(List<ReportFilterFileInfo> lastFiltersFilesList)
		{
			// An empty or null list changes nothing. Otherwise the dialog gets the whole list and
			// the first entry becomes active; for a list [A, B], A is applied.
			if (lastFiltersFilesList == null || lastFiltersFilesList.Count == 0)
			{
				return;
			}
			
			LastFiltersDialog.HandleFiltersLoaded(lastFiltersFilesList);
			SetLastFilterFromFile(lastFiltersFilesList[0], true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFilterSavedAs(ReportFilterSavedAsEventArgs e)
		{
			// The recent-files entry is renamed only when the path changed and an old path
			// existed. A first save, with PreviousPath null, skips the rename.
			if (e.NewPath != e.PreviousPath)
			{
				if (e.PreviousPath != null)
				{
					LastFiltersDialog.HandleFilterFileNameChanged(e.ReportFilterFileInfo, e.PreviousPath);
				}
			}

			if (ActiveFileFilter == null)
			{
				LastFiltersDialog.HandleActiveFilterSwitched(e.ReportFilterFileInfo);
			}

			// Only the file selection changes here. SetReportFilter is not called, so the cells
			// and the editor stay as they are.
			ActiveFileFilter = e.ReportFilterFileInfo;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnApplyFilePath(ReportFilterFileInfo reportFileInfo)
		{
			SetLastFilterFromFile(reportFileInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLastFilterFromFile()
		{
			// Reapplies the active file only if its stored filter differs from the applied one.
			// ActiveFileFilter must be non-null; OnFilterFileUpdated ensures this.
			if (IsReportFilterInit(ActiveFileFilter.Filter))
			{
				SetLastFilterFromFile(ActiveFileFilter);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCustomFileFilter()
		{
			ActiveFileFilter = null;
			SetReportFilter(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCustomFileFilter(ReportFilter filter)
		{
			ActiveFileFilter = null;
			SetReportFilter(filter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLastFilterFromFile(ReportFilterFileInfo filter, bool changeEditorReportFilter = true)
		{
			ActiveFileFilter = filter;
			// Applies a clone so that edits in the editor do not change the filter stored in the
			// file. A null file gives a null filter, which clears the state.
			SetReportFilter(filter != null ? filter.Filter.CloneByProto() : null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetReportFilter(ReportFilter value)
		{
			// Nothing is applied and nothing is given, so nothing is done and the listener is not
			// called. A file switch whose filter equals the applied one also returns early, at the
			// next check.
			if (value == null && mCurrentFilter == null)
			{
				return;
			}

			if (!IsReportFilterInit(value))
			{
				return;
			}

			// The cells are rebuilt from scratch unless a cell removal is in progress.
			if (!mIsCurrentFilterChanged)
			{
				AddFilterCells(value);
			}

			mCurrentFilter = value != null ? value.CloneByProto() : null;
			ActiveFilter = value;
			// While applying, the filter came from the editor, so it is not set back into it.
			if (!mIsFilterSelecting)
			{
				CreateReportFilterPartly(value);
			}
			
			mReportFiltersStateListener.OnReportFiltersStateChanged(GetReportFiltersStateInfo(), true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsReportFilterInit(ReportFilter current)
		{
			// Tells whether the filter would change the applied state. For example, with nothing
			// applied, a default filter that hits all hands gives false. With a narrowing filter
			// applied, null gives true, so a reset clears it.
			if (mCurrentFilter == null)
			{
				return current != null && !current.HitsAllHands();
			}

			if (current == null)
			{
				return !mCurrentFilter.HitsAllHands();
			}

			// Otherwise uses ReportFilter.Equals against the stored clone.
			return !current.Equals(mCurrentFilter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateReportFilterPartly(ReportFilter filter)
		{
			// With no editor, a new view model is built. Otherwise the existing one gets the
			// filter through both Model and SetModel. Null is replaced by a fresh default filter,
			// so the editor always has a model.
			if (ReportFilter == null)
			{
				if (filter == null)
				{
					filter = new ReportFilter();
				}

				ReportFilter = new ReportFilterViewModel(filter, true);

				return;
			}
			
			if (filter == null)
			{
				filter = new ReportFilter();
			}

			ReportFilter.Model = filter;
			ReportFilter.SetModel(filter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddFilterCells(ReportFilter filter)
		{
			// Cleared first so cells never pile up across calls; a null filter leaves the list
			// empty.
			FilterCells.Clear();

			if (filter == null)
			{
				return;
			}
	
			FilterCells.AddRange(GetAllFilterCells(filter));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ReportFiltersStateInfo GetReportFiltersStateInfo()
		{
			if (mReportFiltersStateInfo == null)
			{
				mReportFiltersStateInfo = new ReportFiltersStateInfo();
			}
			
			// A custom filter is saved only when no file is active and it narrows the hands. When
			// a file is active, only its path is saved. Recent files are saved in the dialog's
			// order.
			mReportFiltersStateInfo.CustomFilter = ActiveFileFilter == null && ActiveFilter != null && !ActiveFilter.HitsAllHands() ? ActiveFilter : null;
			mReportFiltersStateInfo.ActiveFilterFile = ActiveFilterFilePath;
			mReportFiltersStateInfo.LastFiltersFiles = LastFiltersDialog.LastFilters.Select(x => x.Model.FileName).ToList();

			return mReportFiltersStateInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFilterFileUpdated(ReportFilterFileInfo filterFile)
		{
			// Reacts only to saves of the currently active file, by reference. Saving any other
			// file leaves the applied filter untouched.
			if (filterFile == null)
			{
				return;
			}

			if (filterFile != ActiveFileFilter)
			{
				return;
			}

			SetLastFilterFromFile();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private IEnumerable<ReportFilterCellViewModel> GetAllFilterCells(ReportFilter filter)
		{
			// Compares each criterion with a fresh default filter. Each cell carries a label and
			// an action that restores that criterion's default. The sequence is lazy and runs when
			// AddFilterCells enumerates it.
			var defFilter = new ReportFilter();
			var defHandFilter = defFilter.ReportHandDataFilter;
			var defTrnyFilter = defFilter.TournamentInfoFilter;

			var handFilter = filter.ReportHandDataFilter;
			var trnyFilter = filter.TournamentInfoFilter;
			
			if (handFilter.Room != defHandFilter.Room)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.Room, handFilter.Room.Value.FullName()),
						x => { x.ReportHandDataFilter.Room = defHandFilter.Room; }
				);
			}
			
			// Range criteria get a cell only when Overlaps with the default range returns false.
			if (!handFilter.FishCount.Overlaps(defHandFilter.FishCount))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.FishCount, handFilter.FishCount.ToStringRounded()),
						x => { x.ReportHandDataFilter.FishCount = defHandFilter.FishCount; }
				);
			}
			
			if (!handFilter.BbAmount.Overlaps(defHandFilter.BbAmount))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.BigBlindSize, handFilter.BbAmount.ToStringRounded()),
						x => { x.ReportHandDataFilter.BbAmount = defHandFilter.BbAmount; }
				);
			}

			if (!handFilter.PlayersInHand.Overlaps(defHandFilter.PlayersInHand))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.PlayersInHand, handFilter.PlayersInHand.ToStringRounded()),
						x => { x.ReportHandDataFilter.PlayersInHand = defHandFilter.PlayersInHand; }
				);
			}

			if (!handFilter.TableSize.Overlaps(defHandFilter.TableSize))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.TableSize, handFilter.TableSize.ToStringRounded()),
						x => { x.ReportHandDataFilter.TableSize = defHandFilter.TableSize; }
				);
			}
			
			if (!handFilter.InitialStacksize.Overlaps(defHandFilter.InitialStacksize))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.PopupHudEditor.InitialStacksize, handFilter.InitialStacksize.ToStringRounded()),
						x => { x.ReportHandDataFilter.InitialStacksize = defHandFilter.InitialStacksize; }
				);
			}
			
			// A null value means this criterion is unset; clearing sets it back to null.
			if (handFilter.DistanceToFish != null)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.DistanceToFish, handFilter.DistanceToFish),
						x => { x.ReportHandDataFilter.DistanceToFish = null; }
				);
			}

			if (!handFilter.MaxFishVpip.Overlaps(defHandFilter.MaxFishVpip))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.FishVpip, handFilter.MaxFishVpip.ToStringRounded()),
						x => { x.ReportHandDataFilter.MaxFishVpip = defHandFilter.MaxFishVpip; }
				);
			}
			
			if (!handFilter.CurrentSessionLengthMinutes.Overlaps(defHandFilter.CurrentSessionLengthMinutes))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.CurrentSessionLengthMinutes, handFilter.CurrentSessionLengthMinutes.ToStringRounded()),
						x => { x.ReportHandDataFilter.CurrentSessionLengthMinutes = defHandFilter.CurrentSessionLengthMinutes; }
				);
			}
			
			// A cell appears if either hour bound is non-zero. For left 9 and right 17 the label
			// ends "09:00-17:00". Clearing sets both bounds to 0.
			if (handFilter.DatePlayedHourLeft != 0 || handFilter.DatePlayedHourRight != 0)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}:00-{2}:00", Properties.Poker.DateTimeHourPlayed,
								handFilter.DatePlayedHourLeft.ToString("00"),
								handFilter.DatePlayedHourRight.ToString("00")
						),
						x => { x.ReportHandDataFilter.DatePlayedHourLeft = 0; x.ReportHandDataFilter.DatePlayedHourRight = 0; }
				);
			}
			
			// Each true flag from here on becomes a cell whose action sets it back to false.
			if (handFilter.IsZoom)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsZoom, x => { x.ReportHandDataFilter.IsZoom = false; });
			}
			
			if (handFilter.IsCap)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsCap, x => { x.ReportHandDataFilter.IsCap = false; });
			}
			
			if (handFilter.IsRegularTable)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.RegularTable, x => { x.ReportHandDataFilter.IsRegularTable = false; });
			}
			
			if (handFilter.IsLimit)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsLimit, x => { x.ReportHandDataFilter.IsLimit = false; });
			}
			
			if (handFilter.IsPotLimit)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsPotLimit, x => { x.ReportHandDataFilter.IsPotLimit = false; });
			}
			
			if (handFilter.IsNoLimit)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsNoLimit, x => { x.ReportHandDataFilter.IsNoLimit = false; });
			}
			
			if (handFilter.IsHoldem)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsHoldem, x => { x.ReportHandDataFilter.IsHoldem = false; });
			}
			
			if (handFilter.IsOmaha)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsOmaha, x => { x.ReportHandDataFilter.IsOmaha = false; });
			}

			// Rebuys uses the filter's own default check rather than Overlaps.
			if (!filter.IsRebuysRangeDefault)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.Rebuys, filter.RebuysRange.ToStringRounded()),
						x => { x.RebuysRange = defFilter.RebuysRange; }
				);
			}
			
			if (handFilter.WentToShowdown != null)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.WentToShowdown, handFilter.WentToShowdown.Value),
						x => { x.ReportHandDataFilter.WentToShowdown = null; }
				);
			}
			
			if (handFilter.SomeonePostedBlindsOutOfQueue)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.BlindPostersOutOfQueue, x => { x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false; });
			}
			
			if (handFilter.WonHand)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.WonHand, x => { x.ReportHandDataFilter.WonHand = false; });
			}
			
			if (handFilter.IsInPositionFlop)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsInPositionFlop, x => { x.ReportHandDataFilter.IsInPositionFlop = false; });
			}
			
			if (handFilter.IsOutOfPositionFlop)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.IsOutOfPositionOnFlop, x => { x.ReportHandDataFilter.IsOutOfPositionFlop = false; });
			}
			
			if (handFilter.PlayerPositions != defHandFilter.PlayerPositions)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.Positions, handFilter.PlayerPositions.GetDescription()),
						x => { x.ReportHandDataFilter.PlayerPositions = defHandFilter.PlayerPositions; }
				);
			}
			
			if (handFilter.PositionsOfFirstRaiser != defHandFilter.PositionsOfFirstRaiser)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.FirstRaiserPositionLower, handFilter.PositionsOfFirstRaiser.GetDescription()),
						x => { x.ReportHandDataFilter.PositionsOfFirstRaiser = defHandFilter.PositionsOfFirstRaiser; }
				);
			}

			// The label is the range text cut by CutOverflow(50).
			if (handFilter.PreflopRange != null && !handFilter.PreflopRange.IsEmpty)
			{
				yield return new ReportFilterCellViewModel(
						handFilter.PreflopRange.ToRangeString().CutOverflow(50),
						x => { x.ReportHandDataFilter.PreflopRange = null; }
				);
			}

			// Action cells come from the editor's action filter view model, given the model's
			// action filter.
			foreach (var actionCell in ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(handFilter.ActionFilter))
			{
				yield return actionCell;
			}

			if (!trnyFilter.BuyIn.Overlaps(defTrnyFilter.BuyIn))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.BuyIn, trnyFilter.BuyIn.ToStringRounded()),
						x => { x.TournamentInfoFilter.BuyIn = defTrnyFilter.BuyIn; }
				);
			}

			// A cell appears when the tournament rooms differ or exactly one of them is null.
			if (
					trnyFilter.Room != defTrnyFilter.Room
					|| (trnyFilter.Room == null) != (defTrnyFilter.Room == null)
			)
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.Room, trnyFilter.Room.Value.FullName()),
						x => { x.TournamentInfoFilter.Room = defTrnyFilter.Room; }
				);
			}

			if (!trnyFilter.InitialStacksizeInBb.Overlaps(defTrnyFilter.InitialStacksizeInBb))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.InitialTrnyStacksizeInBb, trnyFilter.InitialStacksizeInBb.ToStringRounded()),
						x => { x.TournamentInfoFilter.InitialStacksizeInBb = defTrnyFilter.InitialStacksizeInBb; }
				);
			}
			
			if (!trnyFilter.TotalPlayers.Overlaps(defTrnyFilter.TotalPlayers))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.TotalPlayerInTrny, trnyFilter.TotalPlayers.ToStringRounded()),
						x => { x.TournamentInfoFilter.TotalPlayers = defTrnyFilter.TotalPlayers; }
				);
			}
			
			if (!trnyFilter.TableSize.Overlaps(defTrnyFilter.TableSize))
			{
				yield return new ReportFilterCellViewModel(
						string.Format("{0}: {1}", Properties.Poker.TableSize, trnyFilter.TableSize.ToStringRounded()),
						x => { x.TournamentInfoFilter.TableSize = defTrnyFilter.TableSize; }
				);
			}

			if (trnyFilter.HasBounty)
			{
				yield return new ReportFilterCellViewModel(Properties.Poker.HasBounty, x => { x.TournamentInfoFilter.HasBounty = false; });
			}
		}
	}
}
