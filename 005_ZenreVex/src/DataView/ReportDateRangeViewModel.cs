/*
 * Backs a report date-range picker. SetModel loads a saved ReportDateRange into bindable flags,
 * counts and dd.MM.yyyy text fields, and GetModel builds a new ReportDateRange back from them.
 * Each property edit runs HandlePropertyChanged, which selects the matching mode and, when the
 * entered dates are valid, recomputes SelectedDateStart and SelectedDateEnd through the model's
 * GetDateRange. Closing the dialog applies the range unless it was cancelled, and applying raises
 * DateRangeChanged only when the result differs from LastAppliedDateRange. The
 * internalPropertyChanged and dialogCanceled flags are raised around these steps to stop the
 * handlers from re-entering one another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView
{
    public class ReportDateRangeViewModel : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// Raised by ApplyRange with the new model, and only when that model differs from
        /// LastAppliedDateRange.
        /// </summary>
        public event Action<ReportDateRange> DateRangeChanged;
        /// <summary>
        /// Holds the range last applied. ApplyRange calls Equals on it and CancelSelection reloads
        /// it through SetModel, so it must be set before either runs.
        /// </summary>
        public ReportDateRange LastAppliedDateRange;
        /// <summary>
        /// While this is true, HandlePropertyChanged ignores every change. That lets SetModel load
        /// many properties without each one selecting a mode or recomputing the range.
        /// </summary>
        private bool internalPropertyChanged = false;
        /// <summary>
        /// The single text format used to show, parse and validate DateStarts and DateEnds, read
        /// with the current culture.
        /// </summary>
        public static string DateFormat = "dd.MM.yyyy";
        /// <summary>
        /// Set while ApplyRange or CancelSelection closes the dialog, so the IsDialogOpened setter
        /// does not run ApplyRangeCommand a second time.
        /// </summary>
        private bool dialogCanceled = false;

        /// <summary>
        /// Copies a saved range in with change handling suspended, then computes the displayed
        /// range once at the end.
        /// </summary>
        public void SetModel(ReportDateRange model)
        {
            internalPropertyChanged = true;
            AllTime = model.AllTime;
            Today = model.Today;
            Yesterday = model.Yesterday;
            ThisWeek = model.ThisWeek;
            LastWeek = model.LastWeek;
            ThisMonth = model.ThisMonth;
            LastMonth = model.LastMonth;
            ThisYear = model.ThisYear;
            LastYear = model.LastYear;

            IsLastHoursSelected = model.IsLastHoursSelected;
            IsLastDaysSelected = model.IsLastDaysSelected;
            IsSpecificDatesSelected = model.IsSpecificDatesSelected;
            // Saved counts of zero or less fall back to 12 hours and 3 days.
            LastHoursCount = model.LastHoursCount > 0 ? model.LastHoursCount : 12;
            LastDaysCount = model.LastDaysCount > 0 ? model.LastDaysCount : 3;

            // An unset end (a range saved with no specific dates, e.g. the default "all time")
            // shows today: DateTime.MinValue has no month before it.
            DateTime modelDateEnds = model.DateEnds.Equals(default(DateTime)) ? DateTime.Today : model.DateEnds;
            DateEnds = modelDateEnds.ToString(DateFormat);
            // A missing start is shown as one month before the shown end. AddMonths clamps the day
            // to the last day of a shorter month.
            DateStarts = !model.DateStarts.Equals(default(DateTime)) ? model.DateStarts.ToString(DateFormat) : modelDateEnds.AddMonths(-1).ToString(DateFormat);
			
            // Needed here because HandlePropertyChanged is muted and would not recompute
            // SelectedDateStart and SelectedDateEnd on its own.
            SetModelDateRange(model);

            internalPropertyChanged = false;
        }

        /// <summary>
        /// Builds a fresh ReportDateRange from the current values. The date texts are parsed only
        /// in specific-dates mode, and ParseExact throws on bad text, so CanApplyRange and
        /// HandlePropertyChanged validate the text first. In the other modes the start is left at
        /// default and the end is DateTime.Now.
        /// </summary>
        public ReportDateRange GetModel()
        {
            ReportDateRange reportDateRange = new ReportDateRange
            {
                AllTime = AllTime,
                Today = Today,
                Yesterday = Yesterday,
                ThisWeek = ThisWeek,
                LastWeek = LastWeek,
                ThisMonth = ThisMonth,
                LastMonth = LastMonth,
                ThisYear = ThisYear,
                LastYear = LastYear,
                IsLastHoursSelected = IsLastHoursSelected,
                IsLastDaysSelected = IsLastDaysSelected,
                IsSpecificDatesSelected = IsSpecificDatesSelected,
                LastHoursCount = LastHoursCount,
                LastDaysCount = LastDaysCount,
                DateStarts = IsSpecificDatesSelected ? DateTime.ParseExact(DateStarts.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None) : default(DateTime),
                DateEnds = IsSpecificDatesSelected ? DateTime.ParseExact(DateEnds.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None) : DateTime.Now
            };

            return reportDateRange;
        }

        private List<int> _availableHours;
        public List<int> AvailableHours
        {
            get
            {
                return _availableHours;
            }
            set
            {
                _availableHours = value;
            }
        }

        private List<int> _availableDays;
        public List<int> AvailableDays
        {
            get
            {
                return _availableDays;
            }
            set
            {
                _availableDays = value;
            }
        }

        /// <summary>
        /// Start at DateTime.MinValue and construction time until SetModelDateRange fills them in.
        /// </summary>
        private DateTime _selectedDateStart = new DateTime();
        /// <summary>
        /// SelectedDateStart and SelectedDateEnd hold the computed range that ToString shows.
        /// HandlePropertyChanged ignores changes to them, so setting them does not trigger another
        /// recompute.
        /// </summary>
        public DateTime SelectedDateStart
        {
            get
            {
                return _selectedDateStart;
            }
            set
            {
                _selectedDateStart = value;
                RaisePropertyChanged();
            }
        }

        private DateTime _selectedDateEnd = DateTime.Now;
        public DateTime SelectedDateEnd
        {
            get
            {
                return _selectedDateEnd;
            }
            set
            {
                _selectedDateEnd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The nine preset flags pass through to the model unchanged; nothing in this class keeps
        /// them mutually exclusive.
        /// </summary>
        private bool _allTime;
        public bool AllTime
        {
            get
            {
                return _allTime;
            }
            set
            {
                _allTime = value;
                RaisePropertyChanged();
            }
        }

        private bool _today;
        public bool Today
        {
            get
            {
                return _today;
            }
            set
            {
                _today = value;
                RaisePropertyChanged();
            }
        }

        private bool _yesterday;
        public bool Yesterday
        {
            get
            {
                return _yesterday;
            }
            set
            {
                _yesterday = value;
                RaisePropertyChanged();
            }
        }

        private bool _thisWeek;
        public bool ThisWeek
        {
            get
            {
                return _thisWeek;
            }
            set
            {
                _thisWeek = value;
                RaisePropertyChanged();
            }
        }

        private bool _lastWeek;
        public bool LastWeek
        {
            get
            {
                return _lastWeek;
            }
            set
            {
                _lastWeek = value;
                RaisePropertyChanged();
            }
        }

        private bool _thisMonth;
        public bool ThisMonth
        {
            get
            {
                return _thisMonth;
            }
            set
            {
                _thisMonth = value;
                RaisePropertyChanged();
            }
        }

        private bool _lastMonth;
        public bool LastMonth
        {
            get
            {
                return _lastMonth;
            }
            set
            {
                _lastMonth = value;
                RaisePropertyChanged();
            }
        }

        private bool _thisYear;
        public bool ThisYear
        {
            get
            {
                return _thisYear;
            }
            set
            {
                _thisYear = value;
                RaisePropertyChanged();
            }
        }

        private bool _lastYear;
        public bool LastYear
        {
            get
            {
                return _lastYear;
            }
            set
            {
                _lastYear = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// HandlePropertyChanged sets this to true when LastHoursCount is edited;
        /// IsLastDaysSelected and IsSpecificDatesSelected are set the same way from their own
        /// inputs.
        /// </summary>
        private bool _isLastHoursSelected;
        public bool IsLastHoursSelected
        {
            get
            {
                return _isLastHoursSelected;
            }
            set
            {
                _isLastHoursSelected = value;
                RaisePropertyChanged();
            }
        }

        private bool _isLastDaysSelected;
        public bool IsLastDaysSelected
        {
            get
            {
                return _isLastDaysSelected;
            }
            set
            {
                _isLastDaysSelected = value;
                RaisePropertyChanged();
            }
        }

        private bool _isSpecificDatesSelected;
        public bool IsSpecificDatesSelected
        {
            get
            {
                return _isSpecificDatesSelected;
            }
            set
            {
                _isSpecificDatesSelected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only SetModel replaces non-positive values with defaults; the setter itself accepts any
        /// int.
        /// </summary>
        private int _lastHoursCount;
        public int LastHoursCount
        {
            get
            {
                return _lastHoursCount;
            }
            set
            {
                _lastHoursCount = value;
                RaisePropertyChanged();
            }
        }

        private int _lastDaysCount;
        public int LastDaysCount
        {
            get
            {
                return _lastDaysCount;
            }
            set
            {
                _lastDaysCount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Raw text in DateFormat. It may be invalid while the user types, and the indexer reports
        /// that while SelectedDatesAreCorrect rejects it.
        /// </summary>
        private string _dateStarts;
        public string DateStarts
        {
            get
            {
                return _dateStarts;
            }
            set
            {
                _dateStarts = value;
                RaisePropertyChanged();
            }
        }

        private string _dateEnds;
        public string DateEnds
        {
            get
            {
                return _dateEnds;
            }
            set
            {
                _dateEnds = value;
                RaisePropertyChanged();
            }
        }

        private bool _isDialogOpened;
        public bool IsDialogOpened
        {
            get
            {
                return _isDialogOpened;
            }
            set
            {
                // Only a change from true to false applies the range, through the command when it
                // can execute, and not when ApplyRange or CancelSelection is doing the closing.
                // Opening the dialog, or setting the same value again, only raises the
                // notification.
                bool changed = _isDialogOpened != value;

                _isDialogOpened = value;
                RaisePropertyChanged();

                if (changed && !value)
                {
                    if (!dialogCanceled)
                    {
                        if (ApplyRangeCommand.CanExecute(null))
                        {
                            ApplyRangeCommand.Execute(null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each read, wrapping ApplyRange with CanApplyRange as its
        /// guard.
        /// </summary>
        public ICommand ApplyRangeCommand => new RelayCommand(ApplyRange, CanApplyRange);

        public ICommand CancelCommand => new RelayCommand(CancelSelection);

        /// <summary>
        /// Recomputes the shown range from the current values; GetModel throws here if specific
        /// dates are selected and their text does not parse.
        /// </summary>
        public void OnSelectedDateChanged()
        {
            SetModelDateRange(GetModel());
        }

        /// <summary>
        /// Preset and last-N modes can always be applied; only specific dates need checking.
        /// </summary>
        private bool CanApplyRange()
        {
            return IsSpecificDatesSelected ? SelectedDatesAreCorrect() : true;
        }

        /// <summary>
        /// True only when both texts parse in DateFormat and the start is not after the end, so a
        /// start equal to the end passes. Null text fails TryParseExact rather than throwing.
        /// </summary>
        private bool SelectedDatesAreCorrect()
        {
            DateTime selectedStart;
            if (!DateTime.TryParseExact(DateStarts?.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out selectedStart))
            {
                return false;
            }

            DateTime selectedEnd;
            if (!DateTime.TryParseExact(DateEnds?.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out selectedEnd))
            {
                return false;
            }

            if (selectedStart <= selectedEnd)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null range from GetDateRange leaves the selected dates as they were.
        /// </summary>
        private void SetModelDateRange(ReportDateRange model)
        {
            DateRange dateRange = model.GetDateRange();

            if (dateRange == null)
            {
                return;
            }

            SelectedDateStart = dateRange.StartDate;
            SelectedDateEnd = dateRange.EndDate;
        }

        /// <summary>
        /// Closes without applying, then restores the last applied range. dialogCanceled is cleared
        /// afterwards so that later closes apply again.
        /// </summary>
        private void CancelSelection()
        {
            dialogCanceled = true;

            IsDialogOpened = false;

            SetModel(LastAppliedDateRange);

            dialogCanceled = false;
        }

        public ReportDateRangeViewModel()
        {
            // The counts offered for the last-hours and last-days modes (the defaults 12 and 3
            // among them).
            AvailableHours = new List<int> { 1, 2, 3, 4, 6, 8, 12, 24, 48 };
            AvailableDays = new List<int> { 1, 2, 3, 5, 7, 14, 30, 60, 90 };
            PropertyChanged += HandlePropertyChanged;
        }

        /// <summary>
        /// Setting dialogCanceled first stops the IsDialogOpened setter from calling back into the
        /// apply command when the dialog is closed below.
        /// </summary>
        private void ApplyRange()
        {
            dialogCanceled = true;

            ReportDateRange model = GetModel();
            // Compared with ReportDateRange.Equals. An unchanged selection still closes the
            // dialog, but DateRangeChanged is not raised.
            if (!LastAppliedDateRange.Equals(model))
            {
                LastAppliedDateRange = model;

                DateRangeChanged?.Invoke(model);
            }

            IsDialogOpened = false;
            dialogCanceled = false;
        }

        /// <summary>
        /// Spans under 24 hours also show hours and minutes: a 12-hour range shows times, while a
        /// 3-day range shows dates only.
        /// </summary>
        public override string ToString()
        {
            return (SelectedDateEnd - SelectedDateStart).TotalHours < 24 ? string.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy H:mm"), SelectedDateEnd.ToString("dd.MM.yyyy H:mm")) : string.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy"), SelectedDateEnd.ToString("dd.MM.yyyy"));
        }

        public string Error
        {
            get; set;
        }

        /// <summary>
        /// The IDataErrorInfo check for bindings. It returns "Incorrect format" when the named text
        /// field does not parse in DateFormat, and null otherwise. Unlike SelectedDatesAreCorrect,
        /// it does not compare the start with the end.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "DateStarts")
                {
                    DateTime selectedDateStart;
                    if (!DateTime.TryParseExact(DateStarts.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out selectedDateStart))
                    {
                        return "Incorrect format";
                    }
                }

                if (columnName == "DateEnds")
                {
                    DateTime selectedDateEnd;
                    if (!DateTime.TryParseExact(DateEnds.Trim(), DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out selectedDateEnd))
                    {
                        return "Incorrect format";
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Keeps the mode flags in step with edits and refreshes the computed range. Each mode flag
        /// it sets raises a nested change that passes through this handler again.
        /// </summary>
        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (internalPropertyChanged)
            {
                return;
            }

            if (args.PropertyName == "LastDaysCount")
            {
                IsLastDaysSelected = true;
            }

            if (args.PropertyName == "LastHoursCount")
            {
                IsLastHoursSelected = true;
            }

            if (args.PropertyName == "DateStarts")
            {
                IsSpecificDatesSelected = true;
            }

            if (args.PropertyName == "DateEnds")
            {
                IsSpecificDatesSelected = true;
            }

            // Changes to the computed dates or to the dialog state stop here; otherwise
            // SetModelDateRange would loop back through this handler.
            if (args.PropertyName == "SelectedDateStart" || args.PropertyName == "SelectedDateEnd" || args.PropertyName == "IsDialogOpened")
            {
                return;
            }

            // Invalid or reversed specific dates leave the last computed range in place instead of
            // letting GetModel throw.
            if (IsSpecificDatesSelected && !SelectedDatesAreCorrect())
            {
                return;
            }

            OnSelectedDateChanged();
        }
    }
}
