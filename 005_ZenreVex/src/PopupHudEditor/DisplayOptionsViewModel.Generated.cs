/*
 * Holds an editable copy of a DisplayOptions object. SetModel spreads the model's ranges, flags,
 * filters, positions and rooms over child view models and notifying properties, and GetModel
 * writes them back into a DisplayOptions instance. Stack-size conditions that the model stores as
 * a pair of M and BB ranges are shown here as one range plus unit flags, and the unused member of
 * each pair is kept at Range.ZeroToInf. After loading the core values SetModel raises
 * ModelUpdated, then hooks the children so that later edits in ranges, position dialogs, the
 * opportunities filter and the filter lists raise the parameterless Changed event. Some setters
 * keep derived checkboxes in step: the street flags drive IsAllStreetsSelected, and the position
 * flags drive the two doesn't-matter flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions>
    {
        /// <summary>
        /// Set to true at the start of SetModel and back to false right after IsHuOnFlop is loaded.
        /// The assignments made after that point (IsIgnored, opportunities, rooms, straddles and
        /// game) run with it already false.
        /// </summary>
        public bool IsSettingModel;
        /// <summary>
        /// Static cache behind AllRoomsList, shared by every instance. It is filled on first access
        /// and reused afterwards; setting it to null makes the next access rebuild it from
        /// RoomsHelper.AllRooms.
        /// </summary>
        public static List<Rooms> _allRoomsList;

        /// <summary>
        /// SetModel replaces every range field here with a fresh RangeViewModel built from the
        /// model and hooks its PropertyChanged to OnPropertyChanged, so edits inside any of these
        /// ranges raise Changed.
        /// </summary>
        RangeViewModel _playersInHandRange;
        RangeViewModel _bigBlindRange;
        RangeViewModel _anteRange;
        RangeViewModel _stacksizeRange;
        /// <summary>
        /// Unit flag pair for StacksizeRange; the other M/BB pairs below work the same way.
        /// SetModel sets exactly one of each pair to true, while GetModel reads only the BB flag
        /// and stores the range as M whenever that flag is false.
        /// </summary>
        bool _isStacksizeInM;
        bool _isStacksizeInBB;
        RangeViewModel _effStacksizeRange;
        bool _isInitialEffStacksizeInM;
        bool _isInitialEffStacksizeInBB;
        RangeViewModel _herosStacksizeRange;
        bool _isHerosStacksizeInBB;
        bool _isHerosStacksizeInM;
        RangeViewModel _effStackVsHeroRange;
        RangeViewModel _effStackAmongNextPlayersRange;
        bool _isEffStackAmongNextPlayersInBB;
        bool _isEffStackAmongNextPlayersInM;
        bool _isEffStackVsHeroInBB;
        bool _isEffStackVsHeroInM;
        RangeViewModel _handsRange;
        bool _considerStacksizeInTheEndOfLastHand;
        PositionsDialogViewModel _playersPositions;
        PositionsDialogViewModel _herosPositions;
        ListViewModel<Filter, MultiEntityViewModel<Filter>> _includingFilters;
        ListViewModel<Filter, MultiEntityViewModel<Filter>> _excludingFilters;
        bool _isIncludingFiltersOr;
        bool _isExcludingFiltersOr;
        /// <summary>
        /// Not loaded from or saved to the model; SynchroniseActionOnPostFlopCheckBoxes derives it
        /// from the two postflop position flags.
        /// </summary>
        bool _isPositionPostlopDoesntMatter;
        /// <summary>
        /// Not loaded from or saved to the model; SynchroniseActsOnPreflopBeforeHeroCheckBoxes
        /// derives it from the two preflop order flags.
        /// </summary>
        bool _isActsOnPreflopDoesntMatter;
        bool _isZoom;
        bool _isNotPacific;
        RangeViewModel _chipsumRange;
        RangeViewModel _playersLeftInHandRange;
        bool _hideIfPlayerFolded;
        RangeViewModel _effStackOnFirstActionRange;
        bool _isEffStackOnFirstActionInBB;
        bool _isEffStackOnFirstActionInM;
        RangeViewModel _effStackOnFirstActionAmongVpipedRange;
        bool _isEffStackOnFirstActionAmongVpipedInBB;
        bool _isEffStackOnFirstActionAmongVpipedInM;
        bool _isPlayerDidOpenRaise;
        bool _isPlayerDid3bet;
        bool _isPlayerDidCall3bet;
        bool _isPlayerDidCallOpenRaise;
        bool _isHuOnFlop;
        /// <summary>
        /// Derived by UpdateIsAllStreetSelected and true only while all four ShowOn flags are true;
        /// it is not stored in the model.
        /// </summary>
        bool _isAllStreetsSelected;
        bool _isIgnored;
        RangeViewModel _opportunitiesRange;
        /// <summary>
        /// Selection dialog for the filter used by the opportunities condition. It starts empty
        /// unless the model holds a valid, manually set filter id.
        /// </summary>
        SelectableMultiEntityViewModel<Filter> _opportunitiesFilterDialog;
        RoomsDialogViewModel _roomsDialog;
        bool _playerPostedStraddle;
        bool _heroPostedStraddle;
        bool _handHasStraddle;
        bool _playerNotPostedStraddle;
        bool _heroNotPostedStraddle;
        bool _handHasNotStraddle;
        bool _isOmaha;
        bool _isHoldem;

        /// <summary>
        /// Raised once per SetModel call, after the core values are loaded but before the children
        /// are hooked and before the remaining fields are set.
        /// </summary>
        public event Action ModelUpdated;
        /// <summary>
        /// Raised when a hooked child view model reports a property change or when a filter list's
        /// items change. It carries no details, so listeners have to call GetModel to read the new
        /// state.
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// Both events start with an empty handler, as SetModel and the edits raise them unchecked.
        /// </summary>
        public DisplayOptionsViewModel(DisplayOptions model)
            : base(model, false)
        {
            ModelUpdated += delegate { };
            Changed += delegate { };
            // All child view models and their subscriptions are created here, so the instance is
            // fully populated when the constructor returns.
            SetModel(model);
        }

        /// <summary>
        /// Copies RoomsHelper.AllRooms into a list on the first read. SetModel uses this list as
        /// the starting room selection when the model neither includes nor excludes any rooms.
        /// </summary>
        public static List<Rooms> AllRoomsList => _allRoomsList ?? (_allRoomsList = RoomsHelper.AllRooms.ToList());

        /// <summary>
        /// Rebuilds the whole view-model state from the given model. Children are hooked only after
        /// they are built and adjusted, so the initial values and the players-left clamp do not
        /// raise Changed.
        /// </summary>
        public override void SetModel(DisplayOptions model)
        {
            IsSettingModel = true;
            // This range takes DisplayOptions.Default's players range as its second argument
            // instead of the open 0 to infinity range, and it cannot be left unbounded on the
            // right.
            PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange, DisplayOptions.Default.InitialPlayersRange)
            {
                IsRightInfinityPossible = false
            };
            BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
            AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);
            // The model keeps this condition as an M range and a BB range, and Range.ZeroToInf
            // marks the unused one. If the M range is open, the BB range is shown with the BB
            // unit; otherwise the M range is shown. For example, M = 10–20 and BB open shows 10–20
            // in M, while both open shows the open range in BB. If both are set, M wins and the BB
            // range is dropped on the next GetModel.
            if (model.InitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsStacksizeInBB = true;
                IsStacksizeInM = false;
            }
            else
            {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsStacksizeInM = true;
                IsStacksizeInBB = false;
            }

            // Same M-before-BB choice as above, applied to the effective starting stack.
            if (model.EffInitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInBB = true;
                IsInitialEffStacksizeInM = false;
            }
            else
            {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInM = true;
                IsInitialEffStacksizeInBB = false;
            }

            // Same M-before-BB choice, applied to the effective stack against the hero.
            if (model.EffInitialStackVsHeroInM.Equals(Range.ZeroToInf))
            {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);
                IsEffStackVsHeroInBB = true;
                IsEffStackVsHeroInM = false;
            }
            else
            {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);
                IsEffStackVsHeroInM = true;
                IsEffStackVsHeroInBB = false;
            }

            // Same M-before-BB choice, applied to the hero's starting stack.
            if (model.HerosInitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInBB = true;
                IsHerosStacksizeInM = false;
            }
            else
            {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInM = true;
                IsHerosStacksizeInBB = false;
            }

            // Same M-before-BB choice, applied to the effective stack among the next players.
            if (model.EffInitialStackAmongNextPlayersInM.Equals(Range.ZeroToInf))
            {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInBB = true;
                IsEffStackAmongNextPlayersInM = false;
            }
            else
            {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInM = true;
                IsEffStackAmongNextPlayersInBB = false;
            }

            // The model stores each first-action condition as one range plus a BB flag, so no
            // choice between ranges is needed here; each M flag is just the negation of its BB
            // flag.
            EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
            IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
            IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;
            EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);
            IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
            IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;
            HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);
            IsZoom = model.IsZoom;
            IsNotPacific = model.IsNotPacific;

            ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);

            PlayersPositions = new PositionsDialogViewModel(model.Position);
            HerosPositions = new PositionsDialogViewModel(model.HerosPosition);
            IsReg = model.IsReg;
            IsFish = model.IsFish;
            ShowOnPreflop = model.ShowOnPreflop;
            ShowOnFlop = model.ShowOnFlop;
            ShowOnTurn = model.ShowOnTurn;
            ShowOnRiver = model.ShowOnRiver;
            // Each of these setters resyncs a doesn't-matter flag using the other flag's current
            // value, so the assignment order changes the outcome. On a fresh instance, with
            // AfterHero false and BeforeHero true, assigning AfterHero first leaves
            // IsActsOnPreflopDoesntMatter true, while the reverse order would leave it false.
            IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
            IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;
            IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
            IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;
            // Like the players-in-hand range, this one gets the default from
            // DisplayOptions.Default and has no right infinity. It is then clamped into the 2..10
            // range.
            PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange)
            {
                IsRightInfinityPossible = false
            };
            // Example: a stored range of 1–12 becomes 2–10. The clamp runs before this range is
            // hooked, so it is not reported as an edit, but the next GetModel writes the clamped
            // bounds back.
            if (PlayersLeftInHandRange.Left < 2)
            {
                PlayersLeftInHandRange.Left = 2;
            }

            if (PlayersLeftInHandRange.Right > 10) PlayersLeftInHandRange.Right = 10;
            HideIfPlayerFolded = model.HideWhenPlayerFolded;

            // The model keeps the filters as entity ids, which GetEntities resolves to Filter
            // entities; GetModel maps them back to ids.
            IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities<Filter>().ToList());
            ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities<Filter>().ToList());

            IsExcludingFiltersOr = model.IsExcludingFiltersOR;
            IsIncludingFiltersOr = model.IsIncludingFiltersOR;
            IsPlayerDid3bet = model.IsPlayerDid3bet;
            IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
            IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
            IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;
            IsHuOnFlop = model.IsHuOnFlop;
            // Cleared before ModelUpdated and before the fields set below, so those later
            // assignments are not seen as part of loading.
            IsSettingModel = false;

            // Handlers run at this point, while IsIgnored, the opportunities settings, rooms,
            // straddles and game still hold the values they had before this call.
            ModelUpdated();

            // Hooks are attached only after construction, so building the children raises no
            // Changed. A child assigned later through its property setter is not hooked, because
            // only this method subscribes.
            PlayersInHandRange.PropertyChanged += OnPropertyChanged;
            BigBlindRange.PropertyChanged += OnPropertyChanged;
            AnteRange.PropertyChanged += OnPropertyChanged;
            ChipsumRange.PropertyChanged += OnPropertyChanged;
            PlayersPositions.PropertyChanged += OnPropertyChanged;
            HerosPositions.PropertyChanged += OnPropertyChanged;
            HandsRange.PropertyChanged += OnPropertyChanged;
            PlayersLeftInHandRange.PropertyChanged += OnPropertyChanged;
            StacksizeRange.PropertyChanged += OnPropertyChanged;
            HerosStacksizeRange.PropertyChanged += OnPropertyChanged;
            EffStackVsHeroRange.PropertyChanged += OnPropertyChanged;
            EffStacksizeRange.PropertyChanged += OnPropertyChanged;
            EffStackOnFirstActionAmongVpipedRange.PropertyChanged += OnPropertyChanged;
            EffStackOnFirstActionRange.PropertyChanged += OnPropertyChanged;
            EffStackAmongNextPlayersRange.PropertyChanged += OnPropertyChanged;

            // Adding, removing or reordering filters in either list raises Changed through these
            // collection handlers.
            IncludingFilters.Items.CollectionChanged += IncludingFilters_CollectionChanged;
            ExcludingFilters.Items.CollectionChanged += ExcludingFilters_CollectionChanged;
            IsIgnored = model.IsIgnored;

            OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);
            OpportunitiesRange.PropertyChanged += OnPropertyChanged;

            // A stored filter id is used only when it is nonzero, marked as set manually and
            // valid. The validity check comes before GetEntityOrThrow, so a stale id gives an
            // empty selection instead of reaching that call. For example, id 5 that is not marked
            // manual also gives null.
            OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Filter>(model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually && model.OpportuniesFilterId.IsValidEntityId<Filter>() ? model.OpportuniesFilterId.GetEntityOrThrow<Filter>() : null);
            OpportunitiesFilterDialog.PropertyChanged += OnPropertyChanged;

            // Starting room selection. If excluded rooms are listed, the selection is the included
            // list (or all rooms when that list is null) minus the excluded ones; otherwise it is
            // the included list, or the cached full list when that is null. For example, included
            // null and excluded {A} selects every room except A.
            RoomsDialog = model.ExcludingRooms != null && model.ExcludingRooms.Count != 0
                ? new RoomsDialogViewModel((model.IncludingRooms ?? RoomsHelper.AllRooms).Except(model.ExcludingRooms).ToList())
                : new RoomsDialogViewModel(model.IncludingRooms ?? AllRoomsList);

            PlayerPostedStraddle = model.PlayerPostedStraddle;
            HeroPostedStraddle = model.HeroPostedStraddle;
            HandHasStraddle = model.HandHasStraddle;
            PlayerNotPostedStraddle = model.PlayerNotPostedStraddle;
            HeroNotPostedStraddle = model.HeroNotPostedStraddle;
            HandHasNotStraddle = model.HandHasNotStraddle;

            // The game flags are touched only when the model names a game. With a null game both
            // flags keep their current values, which are false on a fresh instance.
            if (model.PokerGame.HasValue)
            {
                IsOmaha = model.PokerGame == PokerGames.Omaha;
                IsHoldem = model.PokerGame == PokerGames.TexasHoldem;
            }
        }

        /// <summary>
        /// Writes the view-model state into the given instance and returns that same instance.
        /// Model fields not assigned here, such as the room lists when the selection did not
        /// change, keep their previous values.
        /// </summary>
        public override DisplayOptions GetModel(DisplayOptions model)
        {
            model.InitialPlayersRange = PlayersInHandRange.GetModel();
            // Both unit ranges are reset to open first, so at most one of them ends up set. When
            // the shown range is open, both stay open and the unit choice is lost, so the next
            // SetModel shows BB. Example: hero range 5–15 with the BB flag false gives an M range
            // of 5–15 and an open BB range.
            model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
            model.HerosInitialStacksizeInMRange = Range.ZeroToInf;
            if (!HerosStacksizeRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsHerosStacksizeInBB)
                {
                    model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
                }
                else
                {
                    model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
                }
            }
            model.BBRange = BigBlindRange.GetModel();
            model.Ante = AnteRange.GetModel();

            // Same reset-then-write pattern for the player's starting stack.
            model.InitialStacksizeInBBRange = Range.ZeroToInf;
            model.InitialStacksizeInMRange = Range.ZeroToInf;
            if (!StacksizeRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsStacksizeInBB)
                    model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
                else
                    model.InitialStacksizeInMRange = StacksizeRange.GetModel();
            }

            // Same reset-then-write pattern for the effective starting stack.
            model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
            model.EffInitialStacksizeInMRange = Range.ZeroToInf;
            if (!EffStacksizeRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsInitialEffStacksizeInBB)
                {
                    model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
                }
                else
                {
                    model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
                }
            }

            model.Chipsum = ChipsumRange.GetModel();
            model.HideWhenPlayerFolded = HideIfPlayerFolded;
            model.Position = PlayersPositions.GetModel();
            model.HerosPosition = HerosPositions.GetModel();
            // Filters are saved as the ids of the entities left in each list.
            model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
            model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();

            model.IsExcludingFiltersOR = IsExcludingFiltersOr;
            model.IsIncludingFiltersOR = IsIncludingFiltersOr;

            model.HandsRange = HandsRange.GetModel();
            model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
            model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;
            model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
            model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;
            model.IsFish = IsFish;
            model.IsReg = IsReg;
            model.IsHuOnFlop = IsHuOnFlop;
            model.IsNotPacific = IsNotPacific;
            model.IsPlayerDid3bet = IsPlayerDid3bet;
            model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
            model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;
            model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;
            model.IsZoom = IsZoom;
            model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();

            model.ShowOnFlop = ShowOnFlop;
            model.ShowOnPreflop = ShowOnPreflop;
            model.ShowOnTurn = ShowOnTurn;
            model.ShowOnRiver = ShowOnRiver;

            model.IsIgnored = IsIgnored;

            // Unlike the other pairs, this one writes the chosen unit even when the range is open.
            // The stored value then compares equal to ZeroToInf, so the result matches the other
            // pairs.
            if (IsEffStackVsHeroInBB)
            {
                model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
                model.EffInitialStackVsHeroInM = Range.ZeroToInf;
            }
            else
            {
                model.EffInitialStackVsHeroInBB = Range.ZeroToInf;
                model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
            }

            // Only the BB flag is saved; the M flag is its negation when loaded back.
            model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
            model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;

            model.EffStackOnFirstActionAmongVpipedRange = EffStackOnFirstActionAmongVpipedRange.GetModel();
            model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;

            model.Opportunities = OpportunitiesRange.GetModel();
            // A zero id counts as no manual choice. This mirrors the check in SetModel, so a saved
            // nonzero, valid id is selected again on reload.
            model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
            model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

            // The room lists are rewritten only when the dialog reports a changed selection;
            // otherwise the model's existing lists are left as they were.
            if (RoomsDialog.WasSelectionChanged)
            {
                var remainedRooms = RoomsDialog.GetModel();
                // Keeping all rooms or none clears both lists, meaning no room restriction, so an
                // empty selection is stored the same way as a full one. Otherwise the shorter
                // description is kept: with RoomsCount 10, 3 remaining rooms are stored as an
                // included list of 3, while 5 or 7 remaining rooms fail the integer test "< 10 /
                // 2" and are stored as the excluded complement of 5 or 3.
                if (remainedRooms.Count == RoomsHelper.RoomsCount || remainedRooms.Count == 0)
                {
                    model.IncludingRooms = null;
                    model.ExcludingRooms = null;
                }
                else
                if (remainedRooms.Count < RoomsHelper.RoomsCount / 2)
                {
                    model.ExcludingRooms = null;
                    model.IncludingRooms = remainedRooms.ToList();
                }
                else
                {
                    model.IncludingRooms = null;
                    model.ExcludingRooms = RoomsHelper.AllRooms.Except(remainedRooms).ToList();
                }
            }

            model.PlayerPostedStraddle = PlayerPostedStraddle;
            model.HeroPostedStraddle = HeroPostedStraddle;
            model.HandHasStraddle = HandHasStraddle;
            model.PlayerNotPostedStraddle = PlayerNotPostedStraddle;
            model.HeroNotPostedStraddle = HeroNotPostedStraddle;
            model.HandHasNotStraddle = HandHasNotStraddle;

            // Same reset-then-write pattern for the effective stack among the next players.
            model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
            model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
            if (!EffStackAmongNextPlayersRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsEffStackAmongNextPlayersInBB)
                {
                    model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
                }
                else
                {
                    model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
                }
            }

            // Omaha takes precedence if both flags are true. If neither is set, PokerGame is null.
            model.PokerGame = IsOmaha
                ? PokerGames.Omaha
                : IsHoldem ? PokerGames.TexasHoldem : (PokerGames?)null;

            return model;
        }

        #region Properties

        #region Backable

        /// <summary>
        /// Each backable setter stores the value and raises a change notification unconditionally,
        /// even when the new value equals the old one. These notifications are separate from
        /// Changed, which comes only from the hooked children.
        /// </summary>
        public RangeViewModel PlayersInHandRange
        {
            get { return _playersInHandRange; }
            set
            {
                _playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }
        public RangeViewModel BigBlindRange
        {
            get { return _bigBlindRange; }
            set
            {
                _bigBlindRange = value;
                RaisePropertyChanged("BigBlindRange");
            }
        }
        public RangeViewModel AnteRange
        {
            get { return _anteRange; }
            set
            {
                _anteRange = value;
                RaisePropertyChanged("AnteRange");
            }
        }

        public RangeViewModel StacksizeRange
        {
            get { return _stacksizeRange; }
            set
            {
                _stacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }
        /// <summary>
        /// The M and BB setters are independent; only SetModel assigns both flags of a pair.
        /// GetModel looks only at the BB flag.
        /// </summary>
        public bool IsStacksizeInM
        {
            get { return _isStacksizeInM; }
            set
            {
                _isStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }
        public bool IsStacksizeInBB
        {
            get { return _isStacksizeInBB; }
            set
            {
                _isStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }
        public RangeViewModel EffStacksizeRange
        {
            get { return _effStacksizeRange; }
            set
            {
                _effStacksizeRange = value;
                RaisePropertyChanged("EffStacksizeRange");
            }
        }
        public bool IsInitialEffStacksizeInM
        {
            get { return _isInitialEffStacksizeInM; }
            set
            {
                _isInitialEffStacksizeInM = value;
                RaisePropertyChanged("IsInitialEffStacksizeInM");
            }
        }
        public bool IsInitialEffStacksizeInBB
        {
            get { return _isInitialEffStacksizeInBB; }
            set
            {
                _isInitialEffStacksizeInBB = value;
                RaisePropertyChanged("IsInitialEffStacksizeInBB");
            }
        }
        public RangeViewModel HerosStacksizeRange
        {
            get { return _herosStacksizeRange; }
            set
            {
                _herosStacksizeRange = value;
                RaisePropertyChanged("HerosStacksizeRange");
            }
        }
        public bool IsHerosStacksizeInBB
        {
            get { return _isHerosStacksizeInBB; }
            set
            {
                _isHerosStacksizeInBB = value;
                RaisePropertyChanged("IsHerosStacksizeInBB");
            }
        }
        public bool IsHerosStacksizeInM
        {
            get { return _isHerosStacksizeInM; }
            set
            {
                _isHerosStacksizeInM = value;
                RaisePropertyChanged("IsHerosStacksizeInM");
            }
        }
        public RangeViewModel EffStackVsHeroRange
        {
            get { return _effStackVsHeroRange; }
            set
            {
                _effStackVsHeroRange = value;
                RaisePropertyChanged("EffStackVsHeroRange");
            }
        }
        public RangeViewModel EffStackAmongNextPlayersRange
        {
            get { return _effStackAmongNextPlayersRange; }
            set
            {
                _effStackAmongNextPlayersRange = value;
                RaisePropertyChanged("EffStackAmongNextPlayersRange");
            }
        }
        public bool IsEffStackAmongNextPlayersInBB
        {
            get { return _isEffStackAmongNextPlayersInBB; }
            set
            {
                _isEffStackAmongNextPlayersInBB = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInBB");
            }
        }
        public bool IsEffStackAmongNextPlayersInM
        {
            get { return _isEffStackAmongNextPlayersInM; }
            set
            {
                _isEffStackAmongNextPlayersInM = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInM");
            }
        }
        public bool IsEffStackVsHeroInBB
        {
            get { return _isEffStackVsHeroInBB; }
            set
            {
                _isEffStackVsHeroInBB = value;
                RaisePropertyChanged("IsEffStackVsHeroInBB");
            }
        }
        public bool IsEffStackVsHeroInM
        {
            get { return _isEffStackVsHeroInM; }
            set
            {
                _isEffStackVsHeroInM = value;
                RaisePropertyChanged("IsEffStackVsHeroInM");
            }
        }

        public RangeViewModel HandsRange
        {
            get { return _handsRange; }
            set
            {
                _handsRange = value;
                RaisePropertyChanged("HandsRange");
            }
        }

        public bool ConsiderStacksizeInTheEndOfLastHand
        {
            get { return _considerStacksizeInTheEndOfLastHand; }
            set
            {
                _considerStacksizeInTheEndOfLastHand = value;
                RaisePropertyChanged("ConsiderStacksizeInTheEndOfLastHand");
            }
        }

        public PositionsDialogViewModel PlayersPositions
        {
            get { return _playersPositions; }
            set
            {
                _playersPositions = value;
                RaisePropertyChanged("PlayersPositions");
            }
        }
        public PositionsDialogViewModel HerosPositions
        {
            get { return _herosPositions; }
            set
            {
                _herosPositions = value;
                RaisePropertyChanged("HerosPositions");
            }
        }

        public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters
        {
            get { return _includingFilters; }
            set
            {
                _includingFilters = value;
                RaisePropertyChanged("IncludingFilters");
            }
        }
        public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters
        {
            get { return _excludingFilters; }
            set
            {
                _excludingFilters = value;
                RaisePropertyChanged("ExcludingFilters");
            }
        }

        public bool IsIncludingFiltersOr
        {
            get { return _isIncludingFiltersOr; }
            set
            {
                _isIncludingFiltersOr = value;
                RaisePropertyChanged("IsIncludingFiltersOr");
            }
        }
        public bool IsExcludingFiltersOr
        {
            get { return _isExcludingFiltersOr; }
            set
            {
                _isExcludingFiltersOr = value;
                RaisePropertyChanged("IsExcludingFiltersOr");
            }
        }
        /// <summary>
        /// The doesn't-matter flag is synced before this property's own notification is raised, so
        /// listeners of this property see the already updated flag.
        /// </summary>
        public bool IsInPositionToHeroOnPostflop
        {
            get { return _isInPositionToHeroOnPostflop; }
            set
            {
                _isInPositionToHeroOnPostflop = value;
                SynchroniseActionOnPostFlopCheckBoxes();
                RaisePropertyChanged("IsInPositionToHeroOnPostflop");
            }
        }
        /// <summary>
        /// Also resyncs the doesn't-matter flag. While this flag is true, the sync leaves the
        /// doesn't-matter flag unchanged.
        /// </summary>
        public bool IsOutOfPositionToHeroOnPostflop
        {
            get { return _isOutOfPositionToHeroPostflop; }
            set
            {
                _isOutOfPositionToHeroPostflop = value;
                SynchroniseActionOnPostFlopCheckBoxes();
                RaisePropertyChanged("IsOutOfPositionToHeroOnPostflop");
            }
        }

        /// <summary>
        /// Written by SynchroniseActionOnPostFlopCheckBoxes; setting it directly does not change
        /// either postflop position flag.
        /// </summary>
        public bool IsPositionPostlopDoesntMatter
        {
            get { return _isPositionPostlopDoesntMatter; }
            set
            {
                _isPositionPostlopDoesntMatter = value;
                RaisePropertyChanged("IsPositionPostlopDoesntMatter");
            }
        }
        /// <summary>
        /// Resyncs the preflop doesn't-matter flag before notifying. While this flag is true, the
        /// sync leaves that flag as it is.
        /// </summary>
        public bool IsActsOnPreflopBeforeHero
        {
            get { return _isActsOnPreflopBeforeHero; }
            set
            {
                _isActsOnPreflopBeforeHero = value;
                SynchroniseActsOnPreflopBeforeHeroCheckBoxes();
                RaisePropertyChanged("IsActsOnPreflopBeforeHero");
            }
        }
        public bool IsActsOnPreflopAfterHero
        {
            get { return _isActsOnPreflopAfterHero; }
            set
            {
                _isActsOnPreflopAfterHero = value;
                SynchroniseActsOnPreflopBeforeHeroCheckBoxes();
                RaisePropertyChanged("IsActsOnPreflopAfterHero");
            }
        }
        /// <summary>
        /// Written by SynchroniseActsOnPreflopBeforeHeroCheckBoxes; setting it directly does not
        /// change either preflop order flag.
        /// </summary>
        public bool IsActsOnPreflopDoesntMatter
        {
            get { return _isActsOnPreflopDoesntMatter; }
            set
            {
                _isActsOnPreflopDoesntMatter = value;
                RaisePropertyChanged("IsActsOnPreflopDoesntMatter");
            }
        }
        public bool IsReg
        {
            get { return _isReg; }
            set
            {
                _isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }
        public bool IsFish
        {
            get { return _isFish; }
            set
            {
                _isFish = value;
                RaisePropertyChanged("IsFish");
            }
        }
        public bool IsZoom
        {
            get { return _isZoom; }
            set
            {
                _isZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }
        public bool IsNotPacific
        {
            get { return _isNotPacific; }
            set
            {
                _isNotPacific = value;
                RaisePropertyChanged("IsNotPacific");
            }
        }
        public RangeViewModel ChipsumRange
        {
            get { return _chipsumRange; }
            set
            {
                _chipsumRange = value;
                RaisePropertyChanged("ChipsumRange");
            }
        }

        /// <summary>
        /// Each street setter notifies first and then recomputes IsAllStreetsSelected, so listeners
        /// see the street change before the aggregate flag changes.
        /// </summary>
        public bool ShowOnPreflop
        {
            get { return _showOnPreflop; }
            set
            {
                _showOnPreflop = value;
                RaisePropertyChanged("ShowOnPreflop");
                UpdateIsAllStreetSelected();
            }
        }
        public bool ShowOnFlop
        {
            get { return _showOnFlop; }
            set
            {
                _showOnFlop = value;
                RaisePropertyChanged("ShowOnFlop");
                UpdateIsAllStreetSelected();
            }
        }
        public bool ShowOnTurn
        {
            get { return _showOnTurn; }
            set
            {
                _showOnTurn = value;
                RaisePropertyChanged("ShowOnTurn");
                UpdateIsAllStreetSelected();
            }
        }

        public bool ShowOnRiver
        {
            get { return _showOnRiver; }
            set
            {
                _showOnRiver = value;
                RaisePropertyChanged("ShowOnRiver");
                UpdateIsAllStreetSelected();
            }
        }
        public RangeViewModel PlayersLeftInHandRange
        {
            get { return _playersLeftInHandRange; }
            set
            {
                _playersLeftInHandRange = value;
                RaisePropertyChanged("PlayersLeftInHandRange");
            }
        }
        public bool HideIfPlayerFolded
        {
            get { return _hideIfPlayerFolded; }
            set
            {
                _hideIfPlayerFolded = value;
                RaisePropertyChanged("HideIfPlayerFolded");
            }
        }

        public RangeViewModel EffStackOnFirstActionRange
        {
            get { return _effStackOnFirstActionRange; }
            set
            {
                _effStackOnFirstActionRange = value;
                RaisePropertyChanged("EffStackOnFirstActionRange");
            }
        }
        public bool IsEffStackOnFirstActionInBB
        {
            get { return _isEffStackOnFirstActionInBB; }
            set
            {
                _isEffStackOnFirstActionInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionInBB");
            }
        }
        public bool IsEffStackOnFirstActionInM
        {
            get { return _isEffStackOnFirstActionInM; }
            set
            {
                _isEffStackOnFirstActionInM = value;
                RaisePropertyChanged("IsEffStackOnFirstActionInM");
            }
        }
        public RangeViewModel EffStackOnFirstActionAmongVpipedRange
        {
            get { return _effStackOnFirstActionAmongVpipedRange; }
            set
            {
                _effStackOnFirstActionAmongVpipedRange = value;
                RaisePropertyChanged("EffStackOnFirstActionAmongVpipedRange");
            }
        }
        public bool IsEffStackOnFirstActionAmongVpipedInBB
        {
            get { return _isEffStackOnFirstActionAmongVpipedInBB; }
            set
            {
                _isEffStackOnFirstActionAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInBB");
            }
        }
        public bool IsEffStackOnFirstActionAmongVpipedInM
        {
            get { return _isEffStackOnFirstActionAmongVpipedInM; }
            set
            {
                _isEffStackOnFirstActionAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInM");
            }
        }
        public bool IsPlayerDidOpenRaise
        {
            get { return _isPlayerDidOpenRaise; }
            set
            {
                _isPlayerDidOpenRaise = value;
                RaisePropertyChanged("IsPlayerDidOpenRaise");
            }
        }
        public bool IsPlayerDid3bet
        {
            get { return _isPlayerDid3bet; }
            set
            {
                _isPlayerDid3bet = value;
                RaisePropertyChanged("IsPlayerDid3bet");
            }
        }
        public bool IsPlayerDidCall3bet
        {
            get { return _isPlayerDidCall3bet; }
            set
            {
                _isPlayerDidCall3bet = value;
                RaisePropertyChanged("IsPlayerDidCall3bet");
            }
        }
        public bool IsPlayerDidCallOpenRaise
        {
            get { return _isPlayerDidCallOpenRaise; }
            set
            {
                _isPlayerDidCallOpenRaise = value;
                RaisePropertyChanged("IsPlayerDidCallOpenRaise");
            }
        }
        public bool IsHuOnFlop
        {
            get { return _isHuOnFlop; }
            set
            {
                _isHuOnFlop = value;
                RaisePropertyChanged("IsHuOnFlop");
            }
        }

        /// <summary>
        /// Setting this directly does not change the four street flags; the next street change
        /// overwrites it through UpdateIsAllStreetSelected.
        /// </summary>
        public bool IsAllStreetsSelected
        {
            get { return _isAllStreetsSelected; }
            set
            {
                _isAllStreetsSelected = value;
                RaisePropertyChanged("IsAllStreetsSelected");
            }
        }

        public bool IsIgnored
        {
            get { return _isIgnored; }
            set
            {
                _isIgnored = value;
                RaisePropertyChanged("IsIgnored");
            }
        }

        public RangeViewModel OpportunitiesRange
        {
            get { return _opportunitiesRange; }
            set
            {
                _opportunitiesRange = value;
                RaisePropertyChanged("OpportunitiesRange");
            }
        }
        public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog
        {
            get { return _opportunitiesFilterDialog; }
            set
            {
                _opportunitiesFilterDialog = value;
                RaisePropertyChanged("OpportunitiesFilterDialog");
            }
        }

        /// <summary>
        /// Read by GetModel only through WasSelectionChanged and GetModel; the initial selection is
        /// built by SetModel from the model's room lists.
        /// </summary>
        public RoomsDialogViewModel RoomsDialog
        {
            get { return _roomsDialog; }
            set
            {
                _roomsDialog = value;
                RaisePropertyChanged("RoomsDialog");
            }
        }

        public bool PlayerPostedStraddle
        {
            get { return _playerPostedStraddle; }
            set
            {
                _playerPostedStraddle = value;
                RaisePropertyChanged("PlayerPostedStraddle");
            }
        }
        public bool HeroPostedStraddle
        {
            get { return _heroPostedStraddle; }
            set
            {
                _heroPostedStraddle = value;
                RaisePropertyChanged("HeroPostedStraddle");
            }
        }
        public bool HandHasStraddle
        {
            get { return _handHasStraddle; }
            set
            {
                _handHasStraddle = value;
                RaisePropertyChanged("HandHasStraddle");
            }
        }
        public bool PlayerNotPostedStraddle
        {
            get { return _playerNotPostedStraddle; }
            set
            {
                _playerNotPostedStraddle = value;
                RaisePropertyChanged("PlayerNotPostedStraddle");
            }
        }
        public bool HeroNotPostedStraddle
        {
            get { return _heroNotPostedStraddle; }
            set
            {
                _heroNotPostedStraddle = value;
                RaisePropertyChanged("HeroNotPostedStraddle");
            }
        }
        public bool HandHasNotStraddle
        {
            get { return _handHasNotStraddle; }
            set
            {
                _handHasNotStraddle = value;
                RaisePropertyChanged("HandHasNotStraddle");
            }
        }
        /// <summary>
        /// IsOmaha and IsHoldem are not kept exclusive here; GetModel resolves the case where both
        /// are true by choosing Omaha.
        /// </summary>
        public bool IsOmaha
        {
            get { return _isOmaha; }
            set
            {
                _isOmaha = value;
                RaisePropertyChanged("IsOmaha");
            }
        }
        public bool IsHoldem
        {
            get { return _isHoldem; }
            set
            {
                _isHoldem = value;
                RaisePropertyChanged("IsHoldem");
            }
        }

        #endregion

        #endregion

        #region CheckBox Comparison

        /// <summary>
        /// Backing fields for the position, preflop-order, player-type and street properties
        /// declared above.
        /// </summary>
        bool _isInPositionToHeroOnPostflop;
        bool _isOutOfPositionToHeroPostflop;
        bool _isActsOnPreflopBeforeHero;
        bool _isActsOnPreflopAfterHero;
        bool _isReg;
        bool _isFish;
        bool _showOnPreflop;
        bool _showOnFlop;
        bool _showOnTurn;
        bool _showOnRiver;

        /// <summary>
        /// Combines the four street flags with AND and writes the result only when it differs, so
        /// IsAllStreetsSelected notifies only when its value flips. Example: with preflop, flop and
        /// turn set, turning river on raises its notification once.
        /// </summary>
        private void UpdateIsAllStreetSelected()
        {
            var isAll = ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver;
            if (IsAllStreetsSelected != isAll)
            {
                IsAllStreetsSelected = isAll;
            }
        }

        /// <summary>
        /// Ignores the sender and the property name, so any property change on any hooked child
        /// becomes one Changed call.
        /// </summary>
        private void OnPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Unless BeforeHero is checked, this makes IsActsOnPreflopDoesntMatter equal to the
        /// negation of IsActsOnPreflopAfterHero. Toggling is enough because the first check has
        /// already returned when the two agree. Example: AfterHero true, BeforeHero false and
        /// DoesntMatter true gives false.
        /// </summary>
        private void SynchroniseActsOnPreflopBeforeHeroCheckBoxes()
        {
            // Already consistent, so nothing to change.
            if (IsActsOnPreflopDoesntMatter == !IsActsOnPreflopAfterHero)
                return;
            if (IsActsOnPreflopBeforeHero)
                return;

            IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
        }

        /// <summary>
        /// Same rule for postflop: unless IsOutOfPositionToHeroOnPostflop is checked,
        /// IsPositionPostlopDoesntMatter becomes the negation of IsInPositionToHeroOnPostflop.
        /// Example: unchecking in-position while out-of-position is off sets doesn't-matter to
        /// true.
        /// </summary>
        private void SynchroniseActionOnPostFlopCheckBoxes()
        {
            if (IsPositionPostlopDoesntMatter == !IsInPositionToHeroOnPostflop)
                return;
            if (IsOutOfPositionToHeroOnPostflop)
                return;

            IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
        }

        private void IsAllStreetsSelected_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Raised for any change to the including filters' Items collection, whatever the change
        /// action is.
        /// </summary>
        private void IncludingFilters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Raised for any change to the excluding filters' Items collection, whatever the change
        /// action is.
        /// </summary>
        private void ExcludingFilters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Changed();
        }

        #endregion
    }
}
