/*
 * Mirrors a GameType model as bindable properties, copying it in through SetModel and writing it
 * back through GetModel. The setters keep three groups of flags exclusive: Holdem against Omaha,
 * the four betting-limit flags against each other, and cash against tourney. Setting a flag true
 * clears its partners through their own setters, and each of those raises a change notification.
 * Setting a flag false clears nothing, so a group can end with no flag set. Ranges and the room
 * are wrapped in view models, which GetModel unwraps again.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    public class GameTypeViewModel:ViewModelBase<GameType>
    {
        private List<NullableItem<Rooms?>> _availableRooms;
        private bool _isHoldem;
        private bool _isOmaha;
        private bool _isNoLimit;
        private bool _isLimit;
        private bool _isPotLimit;
        private bool _isCash;
        private bool _isTourney;
        private bool _isStraddle;
        private bool _isZoom;
        private bool _isCap;
        private RangeViewModel _playersInHandRange;
        private RangeViewModel _tableSizeRange;
        private RangeViewModel _bbAmountRange;
        private RangeViewModel _ante;
        private bool _isNoLimitOrPotLimit;
        private NullableItem<Rooms?> _room;

        /// <summary>
        /// Loads each value through the public setters, so the exclusivity rules apply while
        /// loading, and the order settles conflicts in the model. IsOmaha is set before IsHoldem,
        /// so a model with both true comes out Holdem only. Among the limit flags, the last true
        /// one in the order NoLimit, Limit, PotLimit, NoLimitOrPotLimit wins. Cash and tourney both
        /// true comes out tourney only.
        /// </summary>
        public override void SetModel(GameType model)
        {
            IsOmaha = model.IsOmaha;
            IsNoLimit = model.IsNoLimit;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;
            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            HasStraddle = model.HasStraddlePoster;
            // The players-in-hand and table-size ranges turn IsRightInfinityPossible off; the
            // big-blind and ante ranges keep the RangeViewModel default.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange) { IsRightInfinityPossible = false };
            TableSizeRange = new RangeViewModel(model.TableSizeRange) { IsRightInfinityPossible = false };
            IsHoldem = model.IsHoldem;
            BBAmountRange = new RangeViewModel(model.BBAmountRange);
            Ante = new RangeViewModel(model.AnteRange);
            Room = new NullableItem<Rooms?>(model.Room);
        }

        /// <summary>
        /// Writes onto the given instance and returns that same instance. SetModel must have run
        /// first, because the range and room wrappers are created only there. Conflicting flags
        /// loaded by SetModel are written back in their settled form.
        /// </summary>
        public override GameType GetModel(GameType model)
        {
            model.IsNoLimit = IsNoLimit;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.TableSizeRange = TableSizeRange.GetModel();
            model.BBAmountRange = BBAmountRange.GetModel();
            model.AnteRange = Ante.GetModel();
            model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;
            model.HasStraddlePoster = HasStraddle;
            model.IsOmaha = IsOmaha;
            model.IsHoldem = IsHoldem;
            model.Room = Room.Value;

            return model;
        }

        /// <summary>
        /// Room choices for the view; neither SetModel nor GetModel touches this list, so it is
        /// assigned from outside.
        /// </summary>
        public List<NullableItem<Rooms?>> AvailableRooms
        {
            get
            {
                return _availableRooms;
            }
            set
            {
                _availableRooms = value;
                RaisePropertyChanged(nameof(AvailableRooms));
            }
        }

        public bool IsHoldem
        {
            get
            {
                return _isHoldem;
            }
            set
            {
                // Omaha is cleared before the field is stored. The nested setter receives false
                // and so does not call back here, which stops the two setters from recursing.
                if (value)
                {
                    IsOmaha = false;
                }
                _isHoldem = value;
                RaisePropertyChanged(nameof(IsHoldem));
            }
        }

        public bool IsOmaha
        {
            get
            {
                return _isOmaha;
            }
            set
            {
                // Mirror of IsHoldem: true clears Holdem, and false leaves it unchanged.
                if (value)
                {
                    IsHoldem = false;
                }
                _isOmaha = value;
                RaisePropertyChanged(nameof(IsOmaha));
            }
        }

        public bool IsNoLimit
        {
            get
            {
                return _isNoLimit;
            }
            set
            {
                // The field is stored first, then the other limit flags are cleared; each receives
                // false and returns without cascading. Example: with IsLimit true, setting
                // IsNoLimit true leaves only NoLimit true and raises a notification for all four
                // flags.
                _isNoLimit = value;
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                RaisePropertyChanged(nameof(IsNoLimit));
            }
        }

        public bool IsLimit
        {
            get
            {
                return _isLimit;
            }
            set
            {
                // Same rule as IsNoLimit: storing true clears the other three limit flags.
                _isLimit = value;
                if (value)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                RaisePropertyChanged(nameof(IsLimit));
            }
        }

        public bool IsPotLimit
        {
            get
            {
                return _isPotLimit;
            }
            set
            {
                // Same rule: true clears Limit, NoLimit and NoLimitOrPotLimit.
                _isPotLimit = value;
                if(value)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                } //if
                RaisePropertyChanged(nameof(IsPotLimit));
            }
        }

        public bool IsCash
        {
            get
            {
                return _isCash;
            }
            set
            {
                // True clears IsTourney; false leaves tourney unchanged, so both can be false.
                _isCash = value;
                if (value)
                {
                    IsTourney = false;
                }
                RaisePropertyChanged(nameof(IsCash));
            }
        }

        public bool IsTourney
        {
            get
            {
                return _isTourney;
            }
            set
            {
                // Mirror of IsCash.
                _isTourney = value;
                if (value)
                {
                    IsCash = false;
                }
                RaisePropertyChanged(nameof(IsTourney));
            }
        }

        /// <summary>
        /// Backed by _isStraddle and mapped to the model's HasStraddlePoster in SetModel and
        /// GetModel.
        /// </summary>
        public bool HasStraddle
        {
            get
            {
                return _isStraddle;
            }
            set
            {
                _isStraddle = value;
                RaisePropertyChanged(nameof(HasStraddle));
            }
        }

        /// <summary>
        /// IsZoom and IsCap belong to no exclusive group and combine freely with any other flag.
        /// </summary>
        public bool IsZoom
        {
            get
            {
                return _isZoom;
            }
            set
            {
                _isZoom = value;
                RaisePropertyChanged(nameof(IsZoom));
            }
        }

        public bool IsCap
        {
            get
            {
                return _isCap;
            }
            set
            {
                _isCap = value;
                RaisePropertyChanged(nameof(IsCap));
            }
        }

        public RangeViewModel PlayersInHandRange
        {
            get
            {
                return _playersInHandRange;
            }
            set
            {
                _playersInHandRange = value;
                RaisePropertyChanged(nameof(PlayersInHandRange));
            }
        }

        public RangeViewModel TableSizeRange
        {
            get
            {
                return _tableSizeRange;
            }
            set
            {
                _tableSizeRange = value;
                RaisePropertyChanged(nameof(TableSizeRange));
            }
        }

        public RangeViewModel BBAmountRange
        {
            get
            {
                return _bbAmountRange;
            }
            set
            {
                _bbAmountRange = value;
                RaisePropertyChanged(nameof(BBAmountRange));
            }
        }

        public RangeViewModel Ante
        {
            get
            {
                return _ante;
            }
            set
            {
                _ante = value;
                RaisePropertyChanged(nameof(Ante));
            }
        }

        /// <summary>
        /// Acts as a fourth limit choice of its own: true clears NoLimit, Limit and PotLimit rather
        /// than setting them.
        /// </summary>
        public bool IsNoLimitOrPotLimit
        {
            get
            {
                return _isNoLimitOrPotLimit;
            }
            set
            {
                _isNoLimitOrPotLimit = value;
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimit = false;
                }
                RaisePropertyChanged(nameof(IsNoLimitOrPotLimit));
            }
        }

        /// <summary>
        /// Wraps the model's nullable room; GetModel writes back only its Value.
        /// </summary>
        public NullableItem<Rooms?> Room
        {
            get
            {
                return _room;
            }
            set
            {
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }
    }
}
