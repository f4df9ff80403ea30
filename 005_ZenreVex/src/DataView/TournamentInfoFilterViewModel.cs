/*
 * Edits a TournamentInfoFilter for the view. SetModel wraps each range of the model in a
 * RangeViewModel that reports back here and copies the bounty flag and room; GetModel writes these
 * values back into a given model. A range change, or a property change on this object, rebuilds
 * the filter. It is then handed to FilterChanged subscribers first and to the observer second. The
 * visibility flag and changes made during SetModel are left out of this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentInfoFilterViewModel : ViewModelBase<TournamentInfoFilter>, IRangeChangedObserver
    {
        /// <summary>
        /// May be null; OnRangeChanged checks it before calling.
        /// </summary>
        private readonly ITournamentFilterChangedObserver filterChangedObserver;
        public event Action<TournamentInfoFilter> FilterChanged;

        private List<Rooms?> availableRooms;

        /// <summary>
        /// True only while SetModel replaces the properties. Each setter raises PropertyChanged,
        /// and without this flag every assignment would push a half-built filter out. The
        /// constructor subscribes after its own SetModel call, so the flag matters for later calls.
        /// </summary>
        private bool isSettingModel;

        public TournamentInfoFilterViewModel(TournamentInfoFilter model, ITournamentFilterChangedObserver observer)
            : base(model, false)
        {
            filterChangedObserver = observer;
            // Starts with a null entry, followed by each Rooms value, so Room can be chosen as
            // null. GetModel copies that null into the model unchanged.
            AvailableRooms = new List<Rooms?> { null }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms>().Select(x => (Rooms?)x)).ToList();
            SetModel(model);
            PropertyChanged += TournamentInfoFilter_PropertyChanged;
        }

        public List<Rooms?> AvailableRooms
        {
            get => availableRooms;
            set => availableRooms = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(TournamentInfoFilter model)
        {
            isSettingModel = true;

            BuyIn = new RangeViewModel(model.BuyIn, this);
            InitialStacksizeInBb = new RangeViewModel(model.InitialStacksizeInBb, this);

            // The table size range is the only one here set so that its right end cannot be
            // infinite.
            TableSize = new RangeViewModel(model.TableSize, this)
            {
                IsRightInfinityPossible = false
            };
            TotalPlayers = new RangeViewModel(model.TotalPlayers, this);

            HasBounty = model.HasBounty;

            Room = model.Room;

            isSettingModel = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TournamentInfoFilter GetModel(TournamentInfoFilter model)
        {
            // Overwrites the fields of the passed model and returns that same instance, rather
            // than a new one.
            model.BuyIn = BuyIn.GetModel();
            model.InitialStacksizeInBb = InitialStacksizeInBb.GetModel();
            model.TableSize = TableSize.GetModel();
            model.TotalPlayers = TotalPlayers.GetModel();
            model.HasBounty = HasBounty;

            model.Room = Room;

            return model;
        }

        private bool isTournamentInfoTableSizeFitlerVisibile;

        public bool IsTournamentInfoTableSizeFitlerVisibile
        {
            get => isTournamentInfoTableSizeFitlerVisibile;
            set
            {
                isTournamentInfoTableSizeFitlerVisibile = value;

                RaisePropertyChanged(nameof(IsTournamentInfoTableSizeFitlerVisibile));
            }
        }

        private RangeViewModel buyIn;

        public RangeViewModel BuyIn
        {
            get => buyIn;
            set
            {
                buyIn = value;

                RaisePropertyChanged(nameof(BuyIn));
            }
        }

        private RangeViewModel initialStacksizeInBb;

        public RangeViewModel InitialStacksizeInBb
        {
            get => initialStacksizeInBb;
            set
            {
                initialStacksizeInBb = value;

                RaisePropertyChanged(nameof(InitialStacksizeInBb));
            }
        }

        private bool hasBounty;

        public bool HasBounty
        {
            get => hasBounty;
            set
            {
                hasBounty = value;

                RaisePropertyChanged(nameof(HasBounty));
            }
        }

        private Rooms? room;

        public Rooms? Room
        {
            get => room;
            set
            {
                room = value;

                RaisePropertyChanged(nameof(Room));
            }
        }

        private RangeViewModel tableSize;

        public RangeViewModel TableSize
        {
            get => tableSize;
            set
            {
                tableSize = value;

                RaisePropertyChanged(nameof(TableSize));
            }
        }

        private RangeViewModel totalPlayers;

        public RangeViewModel TotalPlayers
        {
            get => totalPlayers;
            set
            {
                totalPlayers = value;

                RaisePropertyChanged(nameof(TotalPlayers));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRangeChanged(Range range)
        {
            // Builds the current filter through the base GetModel overload. The same object then
            // goes to both the event and the observer.
            TournamentInfoFilter tournamentInfoFilter = GetModel();

            FilterChanged?.Invoke(tournamentInfoFilter);

            if(filterChangedObserver == null) return;
            filterChangedObserver.OnTournamentFilterChanged(tournamentInfoFilter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TournamentInfoFilter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // For example, setting HasBounty to true raises PropertyChanged for HasBounty. This
            // handler then calls OnRangeChanged, and FilterChanged receives a model with HasBounty
            // true. The visibility flag is not copied by GetModel, so changing it sends nothing.
            if (!isSettingModel && e.PropertyName != nameof(IsTournamentInfoTableSizeFitlerVisibile))
            {
                OnRangeChanged(null);
            }
        }
    }
}
