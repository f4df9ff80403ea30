/*
 * Edits a ReportHandDataFilter through bindable properties and sub-view-models, and reports every
 * edit as a rebuilt filter. SetModel copies the filter's fields into the properties under a silent
 * flag, and GetModel writes them back into a filter. After construction, a change to any property
 * of this object, or to any RangeViewModel that was given this object as its observer, goes
 * through OnRangeChanged. That method builds a filter and hands the same instance first to
 * FilterChanged subscribers, then to the injected observer. The nullable straddle value is split
 * into two checkboxes, and an empty preflop grid is stored as no range at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using ZenreVex.PopupHudEditor;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Acts as the range observer for its own RangeViewModels, so edits inside them lead to the
    /// same notification as edits to its direct properties.
    /// </summary>
    public class ReportHandDataFilterViewModel : ViewModelBase<ReportHandDataFilter>, IRangeChangedObserver
    {
        /// <summary>
        /// May be null; OnRangeChanged reaches it through a null-conditional call.
        /// </summary>
        private readonly IReportHandDataFilterChangedObserver reportHandDataFilterChangedObserver;

        /// <summary>
        /// True only while SetModel runs. This stops the property setters it calls from each
        /// triggering a notification with a half-loaded filter.
        /// </summary>
        private bool _isUpdatingSilently;
        private Rooms? _room;
        private RangeViewModel _fishCount;
        private RangeViewModel _bbAmount;
        private bool _isZoom;
        private bool _isCap;
        private bool _isRegularTable;
        private bool _isLimit;
        private bool _isPotLimit;
        private bool _isNoLimit;
        private bool _isOmaha;
        private RangeViewModel _playersInHand;
        private RangeViewModel _tableSize;
        private RangeViewModel _initialStacksize;
        private bool? _wentToShowdown;
        private int? _distanceToFish;
        private RangeViewModel _fishVpip;
        private RangeViewModel _currentSessionLengthMinutes;
        private PreflopRangeDialogViewModel _preflopRange;
        private bool _wonHand;
        private bool _someonePostedBlindsOutOfQueue;
        private ReportHandDataActionFilterViewModel _actionFilter;
        private PositionsDialogViewModel _positions;
        private PositionsDialogViewModel _positionsOfFirstRaiser;
        private bool _isInPositionFlop;
        private bool _isOutOfPositionFlop;
        private int _datePlayedHourLeft;
        private int _datePlayedHourRight;
        /// <summary>
        /// Together with _hasNoStraddle, stands for the model's bool? HasStraddle: true, false and
        /// null become (true,false), (false,true) and (false,false).
        /// </summary>
        private bool _hasStraddle;
        private bool _hasNoStraddle;

        /// <summary>
        /// Raised with the filter built by OnRangeChanged, before the injected observer is told.
        /// </summary>
        public event Action<ReportHandDataFilter> FilterChanged;

        public ReportHandDataFilterViewModel(ReportHandDataFilter model, IReportHandDataFilterChangedObserver observer)
            : base(model, false)
        {
            reportHandDataFilterChangedObserver = observer;
            // Range(-5, 11) yields -5 through 5, and removing 0 leaves the ten values -5..-1 and
            // 1..5.
            AvailableDistancesToFish = Enumerable.Range(-5, 11).Where(x => x != 0).ToList();
            // Offers hours 0 through 23; the hour properties themselves accept any int.
            AvailableDaytimeHours = Enumerable.Range(0, 24).ToList();
            // A leading null entry lets the room list offer "no room", matching the nullable Room
            // property, followed by every Rooms value in enum order.
            AvailableRooms = new List<Rooms?> { null }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms>().Select(x => (Rooms?)x)).ToList();
            // Loaded before subscribing to PropertyChanged, so building the view model never fires
            // FilterChanged or the observer.
            SetModel(model);
            PropertyChanged += OnPropertyChanged;
        }

        public override void SetModel(ReportHandDataFilter model)
        {
            // Set first so the many setter calls below are ignored by OnPropertyChanged; it is
            // cleared only after the last assignment.
            _isUpdatingSilently = true;
            // Only BbAmount uses the default filter, as its second range argument.
            ReportHandDataFilter @default = ReportHandDataFilter.Default;
            // Right-side infinity is turned off for FishCount, PlayersInHand, TableSize and
            // FishVpip, while BbAmount, InitialStacksize and CurrentSessionLengthMinutes keep
            // their constructor setting. Each range gets this object as its observer.
            FishCount = new RangeViewModel(model.FishCount, this, null) {IsRightInfinityPossible = false};
            BbAmount = new RangeViewModel(model.BbAmount, @default.BbAmount, this, null);
            PlayersInHand = new RangeViewModel(model.PlayersInHand, this, null) {IsRightInfinityPossible = false};
            TableSize = new RangeViewModel(model.TableSize, this, null) {IsRightInfinityPossible = false};
            InitialStacksize = new RangeViewModel(model.InitialStacksize, this, null);
            DistanceToFish = model.DistanceToFish;
            // The model's MaxFishVpip is shown and edited as FishVpip.
            FishVpip = new RangeViewModel(model.MaxFishVpip, this, null) {IsRightInfinityPossible = false};
            CurrentSessionLengthMinutes = new RangeViewModel(model.CurrentSessionLengthMinutes, this, null);
            Room = model.Room;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            IsRegularTable = model.IsRegularTable;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimit = model.IsNoLimit;
            IsOmaha = model.IsOmaha;
            WentToShowdown = model.WentToShowdown;
            WonHand = model.WonHand;
            // A missing preflop range becomes an all-false 169-cell grid so the dialog always has
            // cells to show; GetModel turns an all-false grid back into null.
            PreflopRange = new PreflopRangeDialogViewModel(model.PreflopRange?.Range ?? new bool[169], null);
            SomeonePostedBlindsOutOfQueue = model.SomeonePostedBlindsOutOfQueue;
            ActionFilter = new ReportHandDataActionFilterViewModel(model.ActionFilter, true, null);
            Positions = new PositionsDialogViewModel(model.PlayerPositions);
            PositionsOfFirstRaiser = new PositionsDialogViewModel(model.PositionsOfFirstRaiser);
            IsInPositionFlop = model.IsInPositionFlop;
            IsOutOfPositionFlop = model.IsOutOfPositionFlop;
            DatePlayedHourLeft = model.DatePlayedHourLeft;
            DatePlayedHourRight = model.DatePlayedHourRight;
            // Model true sets only HasStraddle, false sets only HasNoStraddle, and null leaves
            // both false.
            HasStraddle = model.HasStraddle.HasValue && model.HasStraddle.Value;
            HasNoStraddle = model.HasStraddle.HasValue && !model.HasStraddle.Value;
            _isUpdatingSilently = false;
        }

        /// <summary>
        /// Overwrites every mapped field of the given instance and returns that same instance, so
        /// whatever the caller passes is changed in place.
        /// </summary>
        public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
        {
            model.Room = Room;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.IsRegularTable = IsRegularTable;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.WentToShowdown = WentToShowdown;
            model.IsNoLimit = IsNoLimit;
            model.IsOmaha = IsOmaha;
            model.FishCount = FishCount.GetModel();
            model.BbAmount = BbAmount.GetModel();
            model.PlayersInHand = PlayersInHand.GetModel();
            model.TableSize = TableSize.GetModel();
            model.InitialStacksize = InitialStacksize.GetModel();
            model.DistanceToFish = DistanceToFish;
            model.MaxFishVpip = FishVpip.GetModel();
            model.CurrentSessionLengthMinutes = CurrentSessionLengthMinutes.GetModel();
            model.WonHand = WonHand;
            var range = PreflopRange.GetModel();
            // A grid with no selected cell is stored as null rather than as an empty range. For
            // example, clearing every cell gives PreflopRange = null.
            model.PreflopRange = range.Any(x => x) ? new PreflopRangeHoldem(range) : null;
            model.SomeonePostedBlindsOutOfQueue = SomeonePostedBlindsOutOfQueue;
            model.ActionFilter = ActionFilter.GetModel();
            model.PlayerPositions = Positions.GetModel();
            model.PositionsOfFirstRaiser = PositionsOfFirstRaiser.GetModel();
            model.IsInPositionFlop = IsInPositionFlop;
            model.IsOutOfPositionFlop = IsOutOfPositionFlop;
            model.DatePlayedHourLeft = DatePlayedHourLeft;
            model.DatePlayedHourRight = DatePlayedHourRight;
            // Both unchecked gives null. Any checked box gives HasStraddle's value, so if both are
            // checked the result is true, because HasStraddle wins.
            if (HasStraddle || HasNoStraddle)
                model.HasStraddle = HasStraddle;
            else
                model.HasStraddle = null;
            return model;
        }

        public List<int> AvailableDistancesToFish { get; }
        public List<int> AvailableDaytimeHours { get; }
        /// <summary>
        /// The only list here with a public setter; the other two are fixed at construction.
        /// </summary>
        public List<Rooms?> AvailableRooms { get; set; }

        /// <summary>
        /// Like every property below, the setter raises PropertyChanged even when the value is
        /// unchanged. Outside SetModel, each assignment therefore rebuilds the filter and notifies
        /// listeners.
        /// </summary>
        public Rooms? Room
        {
            get => _room;
            set
            {
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        /// <summary>
        /// Replacing the whole RangeViewModel raises a change for this property. Edits inside it
        /// reach this class through OnRangeChanged instead.
        /// </summary>
        public RangeViewModel FishCount
        {
            get => _fishCount;
            set
            {
                _fishCount = value;
                RaisePropertyChanged(nameof(FishCount));
            }
        }

        public RangeViewModel BbAmount
        {
            get => _bbAmount;
            set
            {
                _bbAmount = value;
                RaisePropertyChanged(nameof(BbAmount));
            }
        }

        public bool IsZoom
        {
            get => _isZoom;
            set
            {
                _isZoom = value;
                RaisePropertyChanged(nameof(IsZoom));
            }
        }

        public bool IsCap
        {
            get => _isCap;
            set
            {
                _isCap = value;
                RaisePropertyChanged(nameof(IsCap));
            }
        }

        public bool IsRegularTable
        {
            get => _isRegularTable;
            set
            {
                _isRegularTable = value;
                RaisePropertyChanged(nameof(IsRegularTable));
            }
        }

        public bool IsLimit
        {
            get => _isLimit;
            set
            {
                _isLimit = value;
                RaisePropertyChanged(nameof(IsLimit));
            }
        }

        public bool IsPotLimit
        {
            get => _isPotLimit;
            set
            {
                _isPotLimit = value;
                RaisePropertyChanged(nameof(IsPotLimit));
            }
        }

        public bool IsNoLimit
        {
            get => _isNoLimit;
            set
            {
                _isNoLimit = value;
                RaisePropertyChanged(nameof(IsNoLimit));
            }
        }

        public bool IsOmaha
        {
            get => _isOmaha;
            set
            {
                _isOmaha = value;
                RaisePropertyChanged(nameof(IsOmaha));
            }
        }

        public RangeViewModel PlayersInHand
        {
            get => _playersInHand;
            set
            {
                _playersInHand = value;
                RaisePropertyChanged(nameof(PlayersInHand));
            }
        }

        public RangeViewModel TableSize
        {
            get => _tableSize;
            set
            {
                _tableSize = value;
                RaisePropertyChanged(nameof(TableSize));
            }
        }

        public RangeViewModel InitialStacksize
        {
            get => _initialStacksize;
            set
            {
                _initialStacksize = value;
                RaisePropertyChanged(nameof(InitialStacksize));
            }
        }

        /// <summary>
        /// Three-state: null is copied to and from the model as is, alongside true and false.
        /// </summary>
        public bool? WentToShowdown
        {
            get => _wentToShowdown;
            set
            {
                _wentToShowdown = value;
                RaisePropertyChanged(nameof(WentToShowdown));
            }
        }

        /// <summary>
        /// Null means no distance is chosen; the selectable values come from
        /// AvailableDistancesToFish, which excludes 0.
        /// </summary>
        public int? DistanceToFish
        {
            get => _distanceToFish;
            set
            {
                _distanceToFish = value;
                RaisePropertyChanged(nameof(DistanceToFish));
            }
        }

        public RangeViewModel FishVpip
        {
            get => _fishVpip;
            set
            {
                _fishVpip = value;
                RaisePropertyChanged(nameof(FishVpip));
            }
        }

        public RangeViewModel CurrentSessionLengthMinutes
        {
            get => _currentSessionLengthMinutes;
            set
            {
                _currentSessionLengthMinutes = value;
                RaisePropertyChanged(nameof(CurrentSessionLengthMinutes));
            }
        }

        public PreflopRangeDialogViewModel PreflopRange
        {
            get => _preflopRange;
            set
            {
                _preflopRange = value;
                RaisePropertyChanged(nameof(PreflopRange));
            }
        }

        public bool WonHand
        {
            get => _wonHand;
            set
            {
                _wonHand = value;
                RaisePropertyChanged(nameof(WonHand));
            }
        }

        public bool SomeonePostedBlindsOutOfQueue
        {
            get => _someonePostedBlindsOutOfQueue;
            set
            {
                _someonePostedBlindsOutOfQueue = value;
                RaisePropertyChanged(nameof(SomeonePostedBlindsOutOfQueue));
            }
        }

        /// <summary>
        /// Created in SetModel with a null third argument, unlike the RangeViewModels, which
        /// receive this object.
        /// </summary>
        public ReportHandDataActionFilterViewModel ActionFilter
        {
            get => _actionFilter;
            set
            {
                _actionFilter = value;
                RaisePropertyChanged(nameof(ActionFilter));
            }
        }

        public PositionsDialogViewModel Positions
        {
            get => _positions;
            set
            {
                _positions = value;
                RaisePropertyChanged(nameof(Positions));
            }
        }

        public PositionsDialogViewModel PositionsOfFirstRaiser
        {
            get => _positionsOfFirstRaiser;
            set
            {
                _positionsOfFirstRaiser = value;
                RaisePropertyChanged(nameof(PositionsOfFirstRaiser));
            }
        }

        public bool IsInPositionFlop
        {
            get => _isInPositionFlop;
            set
            {
                _isInPositionFlop = value;
                RaisePropertyChanged(nameof(IsInPositionFlop));
            }
        }

        public bool IsOutOfPositionFlop
        {
            get => _isOutOfPositionFlop;
            set
            {
                _isOutOfPositionFlop = value;
                RaisePropertyChanged(nameof(IsOutOfPositionFlop));
            }
        }

        /// <summary>
        /// Together with DatePlayedHourRight, holds a raw hour value copied straight to and from
        /// the model, with no range check here.
        /// </summary>
        public int DatePlayedHourLeft
        {
            get => _datePlayedHourLeft;
            set
            {
                _datePlayedHourLeft = value;
                RaisePropertyChanged(nameof(DatePlayedHourLeft));
            }
        }

        public int DatePlayedHourRight
        {
            get => _datePlayedHourRight;
            set
            {
                _datePlayedHourRight = value;
                RaisePropertyChanged(nameof(DatePlayedHourRight));
            }
        }

        /// <summary>
        /// Setting this does not clear HasNoStraddle; the two are combined only when GetModel runs.
        /// </summary>
        public bool HasStraddle
        {
            get => _hasStraddle;
            set
            {
                _hasStraddle = value;
                RaisePropertyChanged(nameof(HasStraddle));
            }
        }

        public bool HasNoStraddle
        {
            get => _hasNoStraddle;
            set
            {
                _hasNoStraddle = value;
                RaisePropertyChanged(nameof(HasNoStraddle));
            }
        }

        /// <summary>
        /// Ignores its argument, because OnPropertyChanged calls it with null. It rebuilds the
        /// filter from current state and passes one model instance first to FilterChanged, then to
        /// the observer.
        /// </summary>
        public void OnRangeChanged(Range range)
        {
            ReportHandDataFilter model = GetModel();
            FilterChanged?.Invoke(model);
            reportHandDataFilterChangedObserver?.OnReportHandDataFilterChanged(model);
        }

        /// <summary>
        /// Sends every property change, whatever its name, through the same rebuild, unless
        /// SetModel is loading values.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs _)
        {
            if (!_isUpdatingSilently)
                OnRangeChanged(null);
        }
    }
}
