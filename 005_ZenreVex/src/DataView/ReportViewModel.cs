/*
 * Maps each report type to its localized report name and first-column header, and provides the
 * abstract base view model for report screens. The base class restores the last date range and
 * filter state from ConfigReports for its report type and cash-or-tournament kind. It writes
 * either setting back and saves whenever that setting changes. After a date change, or a filter
 * change that needs new data, it cancels the running refresh through CancellationTokenSource if
 * IsUpdated is still false, clears IsUpdated and calls the subclass's Update.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;

namespace ZenreVex.DataView
{
	public static class ReportTypesExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetName(this ReportTypes reportType)
		{
			// Results and TournamentsResults share one name; any type not listed here throws
			// NotImplementedException.
			switch (reportType)
			{
				case ReportTypes.Positions:
					return Properties.Poker.Positions;
				case ReportTypes.PositionsFullRing:
					return Properties.Poker.PositionsFullRing;
				case ReportTypes.MultiTable:
					return Properties.Poker.NumberOfTables;
				case ReportTypes.Rooms:
					return Properties.Poker.Rooms;
				case ReportTypes.Results:
				case ReportTypes.TournamentsResults:
					return Properties.Poker.Results;
				case ReportTypes.FishCount:
					return Properties.Poker.NumberOfFishes;
				case ReportTypes.StackSizes:
					return Properties.Poker.Stacksizes;
				case ReportTypes.Graphs:
					return Properties.Poker.Graphs;
				case ReportTypes.BbAmount:
					return Properties.Poker.BigBlindSize;
				case ReportTypes.BuyIns:
					return Properties.Poker.BuyIns;
				case ReportTypes.LastTournaments:
					return Properties.Poker.LastTournaments;
				default:
					throw new NotImplementedException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetFirstColumnHeader(this ReportTypes reportType)
		{
			// Graphs and LastTournaments have no case here, so asking for their header throws
			// NotImplementedException, as does any other unlisted type.
			switch (reportType)
			{
				case ReportTypes.Positions:
				case ReportTypes.PositionsFullRing:
					return Properties.Poker.Position;
				case ReportTypes.Rooms:
					return Properties.Poker.Room;
				case ReportTypes.MultiTable:
					return Properties.Poker.NumberOfTables;
				case ReportTypes.Results:
					return Properties.Poker.GameType;
				case ReportTypes.FishCount:
					return Properties.Poker.NumberOfFishes;
				case ReportTypes.StackSizes:
					return Properties.Poker.Stacksize;
				case ReportTypes.BbAmount:
					return Properties.Poker.BigBlindSize;
				case ReportTypes.BuyIns:
					return Properties.Poker.BuyIn;
				case ReportTypes.TournamentsResults:
					return Properties.Poker.TournamentType;				
				default:
					throw new NotImplementedException();
			}
		}
	}

	public abstract class ReportViewModel : ObservableObject, IReportFiltersStateChangedObserver
	{
		protected ReportViewModel()
		{
		}

		/// <summary>
		/// Restores the date range and the filters last used for this report type and game kind,
		/// and listens to date range changes.
		/// </summary>
		protected ReportViewModel(ReportTypes type, bool isTourney)
		{
			Type = type;
			IsTourney = isTourney;
			Name = type.GetName();

			// The saved range becomes both the dialog's model and its last applied range, and the
			// change handler is attached only after both are set.
			DateRangeDialog = new ReportDateRangeViewModel();
			var dateRange = ConfigReports.I.GetDateRange(type, isTourney);
			DateRangeDialog.SetModel(dateRange);
			DateRangeDialog.LastAppliedDateRange = dateRange;
			DateRangeDialog.DateRangeChanged += OnDatesChanged;

			// Passes itself, an IReportFiltersStateChangedObserver, along with the filter state
			// loaded from the last saved filters info for this type and kind.
			FilterState = new ReportFilterStateViewModel(this,
				ReportFiltersState.Load(ConfigReports.I.GetLastFiltersInfo(type, isTourney)));
		}

		public ReportTypes Type { get; set; }

		public ReportDateRangeViewModel DateRangeDialog { get; set; }

		public bool IsUpdatingCanceled { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDatesChanged(ReportDateRange rdr)
		{
			// The new range is stored and saved before the refresh starts, so it is kept even if
			// Update throws.
			ConfigReports.I.SetDateRange(Type, rdr, IsTourney);

			ConfigReports.I.Save();

			// While IsUpdated is false the previous refresh counts as unfinished and is cancelled;
			// the flag is then cleared so the new Update starts from the not-updated state.
			if (!IsUpdated)
				CancelUpdating();

			IsUpdated = false;
			Update();
		}

		/// <summary>
		/// CancelUpdating signals whatever source is stored here; with none stored, cancelling does
		/// nothing.
		/// </summary>
		public CancellationTokenSource CancellationTokenSource;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelUpdating()
		{
			CancellationTokenSource?.Cancel();
		}

		public bool IsTourney { get; set; }

		public PlayerStatisticsData Psd { get; set; }

		public string Name { get; set; }

		private bool _isUpdating;
		public bool IsUpdating
		{
			get { return _isUpdating; }
			// Raises PropertyChanged on every set, even when the value is unchanged.
			set { _isUpdating = value; RaisePropertyChanged("IsUpdating"); }
		}

		private bool _isUpdated;
		public bool IsUpdated
		{
			get { return _isUpdated; }
			set { _isUpdated = value; RaisePropertyChanged("IsUpdated"); }
		}

		public ReportFilterStateViewModel FilterState { get; set; }

		public abstract void Update();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return Type.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool requiresDataUpdate = true)
		{
			ConfigReports.I.SetLastFiltersInfo(Type, IsTourney, state);
			ConfigReports.I.Save();

			// With requiresDataUpdate false the filters are only stored and saved; no refresh is
			// cancelled or started.
			if (requiresDataUpdate)
			{
				if (!IsUpdated)
					CancelUpdating();

				IsUpdated = false;
				Update();
			}
		}
	}
}
