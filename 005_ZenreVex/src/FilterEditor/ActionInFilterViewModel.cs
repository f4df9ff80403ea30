/*
 * Edits one action condition of a hand filter. SetModel copies an ActionInFilter into bindable
 * flags and range editors, and GetModel writes them back into the model's type, positions, stat
 * ranges and its Pars table, which is keyed by ActionParameters. In Pars, a boolean condition is
 * stored as the presence of its key. A range stores a left or right key only when that bound
 * differs from the editor's default, so an untouched condition leaves no entry. Range editors, the
 * positions dialog and the stat range list all route their change events into UpdateIsDefault,
 * which caches in IsDefault whether a freshly built model is default; isInit silences that path
 * while SetModel is still populating.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Implements ISelectable through IsSelected. Every property other than FilterActionType,
    /// IsHerosAction and AvailablePlayerIds raises PropertyChanged with its own name on each set,
    /// even when the new value equals the old one.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
    {
        #region Public members

        /// <summary>
        /// The constructor body adds nothing of its own; it hands the model, the setModel flag and
        /// the parent to ViewModelBase, and this class fills its properties in SetModel.
        /// </summary>
        public ActionInFilterViewModel(ActionInFilter model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ActionInFilter model)
        {
            // isInit stays true until just before the final UpdateIsDefault call, so every change
            // callback wired up below returns at once instead of building a model while half of
            // the properties are still unset.
            this.isInit = true;
            // The filter action type combines the model's action type with whether it is the
            // player's own action; GetModel maps it back through GetActionType and stores
            // IsHerosAction separately.
            FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction); 
            IsHerosAction = model.IsPlayersAction;

            // A new positions dialog is built from the model's positions and subscribed, so any
            // property change on it re-evaluates IsDefault.
            Positions = new PositionsDialogViewModel(model.Positions);
            Positions.PropertyChanged += PositionsDialog_PropertyChanged;

            // Wraps the model's stat ranges in a list view model whose items are created by the
            // lambda as FilterStatRangeViewModel instances; the list's collection is only
            // subscribed near the end of this method.
            StatRanges = new ListViewModel<Model.FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null, x => new FilterStatRangeViewModel(x, true, null));
            IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
            PlayerId = model.PlayerId;
            // The player id choices are a fixed list of six ids, 0 through 5, rebuilt on every
            // SetModel call and never written back by GetModel.
            AvailablePlayerIds = new List<Int32>()
            {
                0, 1, 2, 3, 4, 5
            };

            // Each boolean condition is true exactly when its key is present in Pars; the stored
            // value is not read, so any value under the key counts. GetModel writes such keys back
            // with the value 1.
            this.IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
            this.IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
            this.IsFirstRaiseOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstRaiseOnStreet);
            this.IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
            this.IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);

            // The property and key names differ here: IsInPositionToPlayersVpiped reads
            // IsInPositionPostflopToAllVpiped, and the out-of-position flag reads
            // IsOutOfPositionPostflopToAllVpiped.
            this.IsInPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsInPositionPostflopToAllVpiped);
            this.IsOutOfPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionPostflopToAllVpiped);

            this.IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);
            this.IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);

            // The bet size unit is M when either M bound key exists, otherwise BB, and the two
            // flags start as exact opposites. Example: a Pars holding only AmountInMRight gives
            // IsBetSizeInM true and IsBetSizeInBB false.
            this.IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) || model.Pars.ContainsKey(ActionParameters.AmountInMRight);
            this.IsBetSizeInBB = !this.IsBetSizeInM;

            // PostedStraddle is read first, and NotPostedStraddle is read only when it is false.
            // After loading, at most one of the two is true, and if both keys are present the
            // posted one wins.
            this.PostedStraddle = model.Pars.ContainsKey(ActionParameters.PostedStraddle);
            if (!PostedStraddle)
            {
                this.NotPostedStraddle = model.Pars.ContainsKey(ActionParameters.NotPostedStraddle);
            }

            // Limp flags follow the same rule: IsNotLimp is read only when IsLimp is false, so a
            // Pars with both keys loads as IsLimp alone.
            this.IsLimp = model.Pars.ContainsKey(ActionParameters.IsLimp);
            if (!this.IsLimp)
            {
                this.IsNotLimp = model.Pars.ContainsKey(ActionParameters.IsNotLimp);
            }

            // The unit flag picks which key pair feeds BetSizeRange, and keys of the other unit
            // are ignored. In the example above, only the M keys are consulted, so the right bound
            // comes from AmountInMRight and the left bound falls back to the default range.
            if (IsBetSizeInBB)
            {
                this.BetSizeRange = CreateRangeViewModel(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            }
            else
            {
                this.BetSizeRange = CreateRangeViewModel(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            }

            // No explicit default is passed for these ratio ranges, so CreateRangeViewModel gives
            // them the shared default instance.
            this.BetSizeToPotRange = CreateRangeViewModel(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            this.BetSizeToInitialPotOnStreetRange = CreateRangeViewModel(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            // Bet size to effective stack defaults to 0..1 instead of the shared default, and its
            // right bound is then barred from infinity. Example: with neither key present, the
            // editor starts at 0..1, and while it stays there GetModel writes no key for it.
            this.BetSizeToEffStackRange = CreateRangeViewModel(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight, new Range(0, 1));
            BetSizeToEffStackRange.IsRightInfinityPossible = false;
            this.BetSizeToPrevVillActionRange = CreateRangeViewModel(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);

            // IsHero reads IsHeroByNickname. IsNotHero further down reads a separate key and is
            // not cleared by this one, so both can load as true.
            this.IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);
            this.PotBeforeActionRange = CreateRangeViewModel(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);

            // Stack size to initial pot has no unit switch; it always reads the StacksizeToInitPot
            // key pair against the shared default.
            this.StacksizeToInitialPotRange = CreateRangeViewModel(model, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);

            // Own stack size uses the same unit rule as bet size. Either M key switches the unit
            // to M and the range is read from the M keys; otherwise the BB keys are read.
            IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
            IsStacksizeInBB = !IsStacksizeInM;
            if (IsStacksizeInBB)
            {
                StacksizeRange = CreateRangeViewModel(model, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            }
            else
            {
                StacksizeRange = CreateRangeViewModel(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            }

            // Effective stack size applies the same unit rule with its own key set, so a single
            // EffStacksizeInMLeft or EffStacksizeInMRight key is enough to select M.
            IsEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
            IsEffStacksizeInBB = !IsEffStacksizeInM;
            if (IsEffStacksizeInBB)
            {
                EffStacksizeRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            }
            else
            {
                EffStacksizeRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            }

            // These three effective-stack ratios have no unit choice and all start from the shared
            // default range when their keys are missing.
            EffStacksizeToPotRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeToPrevVillActionRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToInitialPotRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // The effective stack among Vpiped players applies the same rule again, and its range
            // goes into the property spelled EffStacksizeAmonthVpipedRange.
            IsEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
            IsEffStacksizeAmongVpipedInBB = !IsEffStacksizeAmongVpipedInM;
            if (IsEffStacksizeAmongVpipedInBB)
            {
                EffStacksizeAmonthVpipedRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            }
            else
            {
                EffStacksizeAmonthVpipedRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            }

            // OnlyAllin and ExcludeAllIn are read independently, so a model carrying both keys
            // loads with both flags true.
            OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
            ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);

            IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
            IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);
            // This flag reads the IsFishOrAtLeast2RegsLeft key, and GetModel writes it back under
            // that same key.
            IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

            IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);

            IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);

            // Players left in hand has an explicit default of 2..10, and what DisableRightInfinity
            // returns is what gets stored. Example: a saved left bound of 3 with no right key
            // loads as 3..10.
            PlayersLeftInHand = CreateRangeViewModel(model, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight, new Range(2, 10)).DisableRightInfinity();

            // The stat range collection is subscribed only after every range editor exists, so
            // from here on adding or removing a stat range re-evaluates IsDefault.
            StatRanges.Items.CollectionChanged += StatRanges_CollectionChanged;
            // IsCall is derived from the model's action type alone and is not written back by
            // GetModel.
            IsCall = model.Type == ActionTypes.Call;
            // isInit must be cleared before UpdateIsDefault is called; while it is still true,
            // that call returns without computing anything.
            this.isInit = false;
            UpdateIsDefault();
        }

        /// <summary>
        /// Writes the editor state into model and returns that same instance. Type, positions, stat
        /// ranges, the left-villains flag and the player id are assigned to the passed model. The
        /// condition entries are added through AddBool and AddRangeViewModel, which write into the
        /// Model property's Pars, and only set flags and off-default range bounds produce entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ActionInFilter GetModel(ActionInFilter model)
        {
            model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
            model.IsPlayersAction = IsHerosAction;
            model.Positions = Positions.GetModel();

            model.StatRanges = this.StatRanges.GetModel();
            model.IsStatRangesAppliedToLeftVillains = this.IsStatRangesAppliedToLeftVillains;
            model.PlayerId = PlayerId;

            // Pars is cleared before rebuilding, so a condition that was switched off, or a range
            // that was returned to its default, leaves no key from an earlier save.
            model.Pars.Clear();

            // Booleans are written only when true, each as its key with the value 1, which matches
            // the presence test in SetModel.
            AddBool(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
            AddBool(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);

            AddBool(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
            AddBool(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);

            AddBool(IsFirstRaiseOnStreet, ActionParameters.IsFirstRaiseOnStreet);

            AddBool(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
            AddBool(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);

            AddBool(IsInPositionToPlayersVpiped, ActionParameters.IsInPositionPostflopToAllVpiped);
            AddBool(IsOutOfPositionToPlayersVpiped, ActionParameters.IsOutOfPositionPostflopToAllVpiped);

            AddBool(PostedStraddle, ActionParameters.PostedStraddle);
            AddBool(NotPostedStraddle, ActionParameters.NotPostedStraddle);

            AddBool(IsLimp, ActionParameters.IsLimp);
            AddBool(IsNotLimp, ActionParameters.IsNotLimp);

            // Only IsBetSizeInBB decides the unit on save. When it is false, the range is stored
            // under the M keys whatever IsBetSizeInM says, and the values are written as they
            // stand without conversion.
            if (IsBetSizeInBB)
            {
                AddRangeViewModel(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            }
            else
            {
                AddRangeViewModel(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            }

            // Ratio ranges have a single key pair each and are compared against the defaults they
            // were created with in SetModel.
            AddRangeViewModel(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            AddRangeViewModel(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            AddRangeViewModel(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AddRangeViewModel(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);

            // Own stack size is saved by the same rule, with the key pair chosen from
            // IsStacksizeInBB alone.
            if (IsStacksizeInBB)
            {
                AddRangeViewModel(StacksizeRange, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            }
            else
            {
                AddRangeViewModel(StacksizeRange, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            }
            AddRangeViewModel(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);

            // Effective stack size picks its key pair from IsEffStacksizeInBB alone;
            // IsEffStacksizeInM is not consulted here.
            if (IsEffStacksizeInBB)
            {
                AddRangeViewModel(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            }
            else
            {
                AddRangeViewModel(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            }

            // The Vpiped effective stack follows the same rule, using
            // IsEffStacksizeAmongVpipedInBB to pick between its BB and M key pairs.
            if (IsEffStacksizeAmongVpipedInBB)
            {
                AddRangeViewModel(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            }
            else
            {
                AddRangeViewModel(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            }

            AddRangeViewModel(EffStacksizeToPotRange, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            AddRangeViewModel(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            AddRangeViewModel(EffStacksizeToInitialPotRange, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // Players left in hand is compared against its own 2..10 default. Example: a range of
            // 3..10 stores PlayersLeftInHandLeft=3 and no right key.
            AddRangeViewModel(PlayersLeftInHand, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);
            AddRangeViewModel(PotBeforeActionRange, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);

            // The all-in, player-type and hero flags are saved independently of each other, so any
            // combination of them set in the view is stored as is.
            AddBool(OnlyAllin, ActionParameters.OnlyAllin);
            AddBool(ExcludeAllIn, ActionParameters.ExcludeAllin);

            AddBool(IsFish, ActionParameters.IsFish);
            AddBool(IsReg, ActionParameters.IsReg);
            AddBool(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);

            AddBool(IsHero, ActionParameters.IsHeroByNickname);
            AddBool(IsNotHero, ActionParameters.IsNotHeroByNickname);
            AddBool(IsHeroInHand, ActionParameters.IsHeroLeftInHand);

            return model;
        }

        /// <summary>
        /// Adds each bound to Model.Pars only when IsAlmostEqual, with a tolerance of 1e-06, says
        /// it differs from the matching bound of the editor's DefaultValue. An untouched range
        /// therefore saves as no keys and loads back as its default. Example:
        /// BetSizeToEffStackRange at 0..0.5 with default 0..1 stores only
        /// BetSizeToEffStackRight=0.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRangeViewModel(RangeViewModel rangeViewModel, ActionParameters leftAction, ActionParameters rightAction)
        {
            if (!rangeViewModel.Left.IsAlmostEqual(rangeViewModel.DefaultValue.Left, 1e-06))
            {
                Model.Pars.Add(leftAction, rangeViewModel.Left);
            }

            if (!rangeViewModel.Right.IsAlmostEqual(rangeViewModel.DefaultValue.Right, 1e-06))
            {
                Model.Pars.Add(rightAction, rangeViewModel.Right);
            }
        }

        /// <summary>
        /// Writes param with the value 1 when isBool is true and leaves Pars untouched otherwise.
        /// Since SetModel only tests whether the key is present, the value 1 is never read back
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddBool(Boolean isBool, ActionParameters param)
        {
            if (isBool)
            {
                Model.Pars.Add(param, 1);
            }
        }

        /// <summary>
        /// The setter raises no change notification, so bindings see a new value only when they
        /// read the property again.
        /// </summary>
        public FilterActionTypes FilterActionType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return filterActionType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                filterActionType = value;
            }
        }

        /// <summary>
        /// The setter raises no change notification. SetModel fills this from IsPlayersAction, and
        /// GetModel copies it back to that model field.
        /// </summary>
        public Boolean IsHerosAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isHerosAction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isHerosAction = value;
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, but publishes ActionInFilterSelected or
        /// ActionInFilterUnselected with this instance only when the value actually flips. Example:
        /// setting true twice in a row publishes a single ActionInFilterSelected.
        /// </summary>
        public Boolean IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isSelected;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This is captured before the assignment, because once isSelected is overwritten
                // the old value is no longer available for the comparison.
                Boolean updated = isSelected != value;
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));

                if (updated && value)
                {
                    EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);
                }

                if (updated && !value)
                {
                    EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
                }
            }
        }

        /// <summary>
        /// Holds the cached result of UpdateIsDefault. That method assigns it only when the
        /// computed value differs, so on that path PropertyChanged here fires only on a real
        /// change.
        /// </summary>
        public Boolean IsDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isDefault;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        /// <summary>
        /// Gets or sets the positions.
        /// </summary>
        /// <value>
        /// The positions.
        /// </value>
        public PositionsDialogViewModel Positions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return positions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                positions = value;
                RaisePropertyChanged(nameof(Positions));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether stat ranges are applied to left villains.
        /// </summary>
        /// <value>
        /// <c>true</c> if stat ranges are applied to left villains; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsStatRangesAppliedToLeftVillains
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isStatRangesAppliedToLeftVillains;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isStatRangesAppliedToLeftVillains = value;
                RaisePropertyChanged(nameof(IsStatRangesAppliedToLeftVillains));
            }
        }

        /// <summary>
        /// Gets or sets the stat ranges.
        /// </summary>
        /// <value>
        /// The stat ranges.
        /// </value>
        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return statRanges;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                statRanges = value;
                RaisePropertyChanged(nameof(StatRanges));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is first action of the street.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is first action of the street; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsFirstNonFoldActionOnStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Backed by the field isFirstActionInHand, and saved and loaded under the
                // IsFirstNonFoldActionOnStreet key by presence only.
                return isFirstActionInHand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isFirstActionInHand = value;
                RaisePropertyChanged(nameof(IsFirstNonFoldActionOnStreet));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is last action on the street.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is last action on the street; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsLastNonFoldActionOnStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Backed by the field isLastActionInHand, and stored under the
                // IsLastNonFoldActionOnStreet key.
                return isLastActionInHand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLastActionInHand = value;
                RaisePropertyChanged(nameof(IsLastNonFoldActionOnStreet));
            }
        }

        /// <summary>
        /// Loaded from and saved to the IsFirstPlayersActionOnStreet key by presence only.
        /// </summary>
        public Boolean IsFirstPlayersActionOnStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isFirstPlayersActionOnStreet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isFirstPlayersActionOnStreet = value;
                RaisePropertyChanged(nameof(IsFirstPlayersActionOnStreet));
            }
        }

        /// <summary>
        /// Loaded from and saved to the IsLastPlayersActionOnStreet key by presence only.
        /// </summary>
        public Boolean IsLastPlayersActionOnStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isLastPlayersActionOnStreet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLastPlayersActionOnStreet = value;
                RaisePropertyChanged(nameof(IsLastPlayersActionOnStreet));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user is in position to everyone.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is in position to everyone; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsInPositionToEveryone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stored under IsInPositionToEveryone. Nothing here stops this and the
                // out-of-position flag from both being true.
                return isInPositionToEveryone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isInPositionToEveryone = value;
                RaisePropertyChanged(nameof(IsInPositionToEveryone));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user is out of position to everyone.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is out of position to everyone; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsOutOfPositionToEveryone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isOutOfPositionToEveryone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isOutOfPositionToEveryone = value;
                RaisePropertyChanged(nameof(IsOutOfPositionToEveryone));
            }
        }

        /// <summary>
        /// Chooses the BB key pair for StacksizeRange in GetModel. Setting it neither changes
        /// IsStacksizeInM nor rescales the values already in the range.
        /// </summary>
        public Boolean IsStacksizeInBB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isStacksizeInBB;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsStacksizeInBB));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether stack size is defined in M.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is stack size in M; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsStacksizeInM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // GetModel never reads this flag. Only SetModel sets it, as the opposite of
                // IsStacksizeInBB, when the M keys are found.
                return isStacksizeInM;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isStacksizeInM = value;
                RaisePropertyChanged(nameof(IsStacksizeInM));
            }
        }

        /// <summary>
        /// Gets or sets the stacksize range.
        /// </summary>
        /// <value>
        /// The stacksize range.
        /// </value>
        public RangeViewModel StacksizeRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Holds bounds in whichever unit was loaded; switching the unit flags reinterprets
                // the same numbers under the other key pair on save.
                return stacksizeRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                stacksizeRange = value;
                RaisePropertyChanged(nameof(StacksizeRange));
            }
        }

        /// <summary>
        /// Uses the shared default range and is stored under StacksizeToInitPotLeft and
        /// StacksizeToInitPotRight only when off default.
        /// </summary>
        public RangeViewModel StacksizeToInitialPotRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return stacksizeToInitialPotRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                stacksizeToInitialPotRange = value;
                RaisePropertyChanged(nameof(StacksizeToInitialPotRange));
            }
        }

        /// <summary>
        /// Backed by isEffStackOnFirstActionInBB, and this is the only flag GetModel checks to
        /// choose the key pair for EffStacksizeRange.
        /// </summary>
        public Boolean IsEffStacksizeInBB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isEffStackOnFirstActionInBB;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isEffStackOnFirstActionInBB = value;
                RaisePropertyChanged(nameof(IsEffStacksizeInBB));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether effective stack size is defined in M.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is stack size in M; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsEffStacksizeInM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Backed by isInitialEffStacksizeInM. SetModel derives it from the presence of
                // either EffStacksizeInM key, and GetModel does not read it.
                return isInitialEffStacksizeInM;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isInitialEffStacksizeInM = value;
                RaisePropertyChanged(nameof(IsEffStacksizeInM));
            }
        }

        /// <summary>
        /// Gets or sets the effective stacksize range.
        /// </summary>
        /// <value>
        /// The effective stacksize range.
        /// </value>
        public RangeViewModel EffStacksizeRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Backed by effStackOnFirstActionRange; its keys come from the BB or M
                // effective-stack pair chosen by the unit flags.
                return effStackOnFirstActionRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                effStackOnFirstActionRange = value;
                RaisePropertyChanged(nameof(EffStacksizeRange));
            }
        }

        /// <summary>
        /// Decides on save whether EffStacksizeAmonthVpipedRange goes under the BB or the M key
        /// pair for effective stack among Vpiped players.
        /// </summary>
        public Boolean IsEffStacksizeAmongVpipedInBB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isEffStackOnFirstActionAmongVpipedInBB;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isEffStackOnFirstActionAmongVpipedInBB = value;
                RaisePropertyChanged(nameof(IsEffStacksizeAmongVpipedInBB));
            }
        }

        /// <summary>
        /// Set in SetModel as the opposite of the BB flag; GetModel consults only the BB flag.
        /// </summary>
        public Boolean IsEffStacksizeAmongVpipedInM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isEffStackOnFirstActionAmongVpipedInM;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isEffStackOnFirstActionAmongVpipedInM = value;
                RaisePropertyChanged(nameof(IsEffStacksizeAmongVpipedInM));
            }
        }

        /// <summary>
        /// The property name keeps the spelling Amonth. It is the only range whose key pair is
        /// chosen by the two Vpiped unit flags.
        /// </summary>
        public RangeViewModel EffStacksizeAmonthVpipedRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeAmonthVpipedRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeAmonthVpipedRange = value;
                RaisePropertyChanged(nameof(EffStacksizeAmonthVpipedRange));
            }
        }

        /// <summary>
        /// Stored under EffStacksizeToPotLeft and EffStacksizeToPotRight, compared against the
        /// shared default range.
        /// </summary>
        public RangeViewModel EffStacksizeToPotRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeToPotRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeToPotRange = value;
                RaisePropertyChanged(nameof(EffStacksizeToPotRange));
            }
        }

        /// <summary>
        /// Backed by effStacksizeToPreflopAggressorRange, and stored under the
        /// EffStacksizeToPrevAction key pair.
        /// </summary>
        public RangeViewModel EffStacksizeToPrevVillActionRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeToPreflopAggressorRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeToPreflopAggressorRange = value;
                RaisePropertyChanged(nameof(EffStacksizeToPrevVillActionRange));
            }
        }

        /// <summary>
        /// Stored under the EffStacksizeToInitPot key pair, with the shared default range.
        /// </summary>
        public RangeViewModel EffStacksizeToInitialPotRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeToInitialPotRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeToInitialPotRange = value;
                RaisePropertyChanged(nameof(EffStacksizeToInitialPotRange));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bet size is in big blinds.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bet size in bigblinds; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsBetSizeInBB
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // GetModel reads only this flag to pick between the AmountInBB and AmountInM key
                // pairs for BetSizeRange.
                return isBetSizeInBB;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isBetSizeInBB = value;
                RaisePropertyChanged(nameof(IsBetSizeInBB));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bet size is in M.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bet size in M; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsBetSizeInM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // SetModel sets this when either AmountInM key is present; GetModel does not
                // consult it.
                return isBetSizeInM;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isBetSizeInM = value;
                RaisePropertyChanged(nameof(IsBetSizeInM));
            }
        }

        /// <summary>
        /// Gets or sets the bet size range.
        /// </summary>
        /// <value>
        /// The bet size range.
        /// </value>
        public RangeViewModel BetSizeRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Holds the bet size bounds in whichever unit was loaded; flipping the unit flags
                // does not convert them.
                return betSizeRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                betSizeRange = value;
                RaisePropertyChanged(nameof(BetSizeRange));
            }
        }

        /// <summary>
        /// Gets or sets the bet size compared to pot range.
        /// </summary>
        /// <value>
        /// The bet size compared to pot range.
        /// </value>
        public RangeViewModel BetSizeToPotRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stored under AmountToPotLeft and AmountToPotRight when either bound differs from
                // the shared default.
                return betSizeToPotRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                betSizeToPotRange = value;
                RaisePropertyChanged(nameof(BetSizeToPotRange));
            }
        }

        /// <summary>
        /// Stored under the AmountToInitialPot key pair, compared against the shared default range.
        /// </summary>
        public RangeViewModel BetSizeToInitialPotOnStreetRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return betSizeToInitialPotOnStreetRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                betSizeToInitialPotOnStreetRange = value;
                RaisePropertyChanged(nameof(BetSizeToInitialPotOnStreetRange));
            }
        }

        /// <summary>
        /// Backed by betSizeToPreflopAggressorRange, and stored under the AmountToPrevAction key
        /// pair.
        /// </summary>
        public RangeViewModel BetSizeToPrevVillActionRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return betSizeToPreflopAggressorRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                betSizeToPreflopAggressorRange = value;
                RaisePropertyChanged(nameof(BetSizeToPrevVillActionRange));
            }
        }

        /// <summary>
        /// Its default is 0..1 with right infinity disabled in SetModel, so its saved keys are
        /// measured against that default rather than the shared one.
        /// </summary>
        public RangeViewModel BetSizeToEffStackRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return betSizeToEffStackRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                betSizeToEffStackRange = value;
                RaisePropertyChanged(nameof(BetSizeToEffStackRange));
            }
        }

        /// <summary>
        /// Stored under the ExcludeAllin key, independently of OnlyAllin.
        /// </summary>
        public Boolean ExcludeAllIn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return excludeAllIn;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                excludeAllIn = value;
                RaisePropertyChanged(nameof(ExcludeAllIn));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only all-in actions match.
        /// </summary>
        /// <value>
        /// <c>true</c> if only all-in actions match; otherwise, <c>false</c>.
        /// </value>
        public Boolean OnlyAllin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stored under the OnlyAllin key by presence only.
                return onlyAllin;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                onlyAllin = value;
                RaisePropertyChanged(nameof(OnlyAllin));
            }
        }

        /// <summary>
        /// Stored under IsHeroByNickname; it does not clear IsNotHero.
        /// </summary>
        public Boolean IsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isHero;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isHero = value;
                RaisePropertyChanged(nameof(IsHero));
            }
        }

        /// <summary>
        /// Stored under IsNotHeroByNickname; it does not clear IsHero.
        /// </summary>
        public Boolean IsNotHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isNotHero;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isNotHero = value;
                RaisePropertyChanged(nameof(IsNotHero));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether hero is in hand.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hero in hand; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsHeroInHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stored under the IsHeroLeftInHand key.
                return isHeroInHand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isHeroInHand = value;
                RaisePropertyChanged(nameof(IsHeroInHand));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if action is performed by regs.
        /// </summary>
        /// <value>
        /// <c>true</c> if is performed by regs; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsReg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stored under the IsReg key, independently of IsFish.
                return isReg;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isReg = value;
                RaisePropertyChanged(nameof(IsReg));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if action is performed by fish.
        /// </summary>
        /// <value>
        /// <c>true</c> if is performed by fish; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsFish
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stored under the IsFish key, independently of IsReg.
                return isFish;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isFish = value;
                RaisePropertyChanged(nameof(IsFish));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether there is fish or at least two regs left in the hand.
        /// </summary>
        /// <value>
        /// <c>true</c> if is fish or at least two regs left in the hand; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsFishOrAtLeastOneRegLeft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Loaded from and saved to the IsFishOrAtLeast2RegsLeft key.
                return isFishOrAtLeastOneRegLeft;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isFishOrAtLeastOneRegLeft = value;
                RaisePropertyChanged(nameof(IsFishOrAtLeastOneRegLeft));
            }
        }

        /// <summary>
        /// Stored under the PotBeforeAction key pair, with the shared default range.
        /// </summary>
        public RangeViewModel PotBeforeActionRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return potBeforeActionRange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                potBeforeActionRange = value;
                RaisePropertyChanged(nameof(PotBeforeActionRange));
            }
        }

        /// <summary>
        /// Copied directly between the model and this view model rather than through Pars. Nothing
        /// here checks the value against AvailablePlayerIds.
        /// </summary>
        public Int32 PlayerId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return playerId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                playerId = value;
                RaisePropertyChanged(nameof(PlayerId));
            }
        }

        /// <summary>
        /// Stored under the IsFirstRaiseOnStreet key by presence only.
        /// </summary>
        public Boolean IsFirstRaiseOnStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isFirstRaiseOnStreet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isFirstRaiseOnStreet = value;
                RaisePropertyChanged(nameof(IsFirstRaiseOnStreet));
            }
        }

        /// <summary>
        /// Stored under IsInPositionPostflopToAllVpiped.
        /// </summary>
        public Boolean IsInPositionToPlayersVpiped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isInPositionToPlayersVpiped;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isInPositionToPlayersVpiped = value;
                RaisePropertyChanged(nameof(IsInPositionToPlayersVpiped));
            }
        }

        /// <summary>
        /// Stored under IsOutOfPositionPostflopToAllVpiped.
        /// </summary>
        public Boolean IsOutOfPositionToPlayersVpiped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isOutOfPositionToPlayersVpiped;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isOutOfPositionToPlayersVpiped = value;
                RaisePropertyChanged(nameof(IsOutOfPositionToPlayersVpiped));
            }
        }

        /// <summary>
        /// The setter raises no change notification; SetModel replaces the list with the six ids 0
        /// through 5 on every load.
        /// </summary>
        public List<Int32> AvailablePlayerIds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return availablePlayerIds;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                availablePlayerIds = value;
            }
        }

        /// <summary>
        /// Default 2..10 with right infinity disabled; it is saved under the PlayersLeftInHand key
        /// pair only when it is off that default.
        /// </summary>
        public RangeViewModel PlayersLeftInHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return playersLeftInHand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                playersLeftInHand = value;
                RaisePropertyChanged(nameof(PlayersLeftInHand));
            }
        }

        /// <summary>
        /// Written under PostedStraddle whenever true. On load it takes precedence over
        /// NotPostedStraddle.
        /// </summary>
        public Boolean PostedStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return postedStraddle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                postedStraddle = value;
                RaisePropertyChanged(nameof(PostedStraddle));
            }
        }

        /// <summary>
        /// Written under NotPostedStraddle whenever true, even if PostedStraddle is also true in
        /// the view.
        /// </summary>
        public Boolean NotPostedStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return notPostedStraddle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                notPostedStraddle = value;
                RaisePropertyChanged(nameof(NotPostedStraddle));
            }
        }

        /// <summary>
        /// Written under IsLimp whenever true. On load it takes precedence over IsNotLimp.
        /// </summary>
        public Boolean IsLimp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isLimp;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLimp = value;
                RaisePropertyChanged(nameof(IsLimp));
            }
        }

        /// <summary>
        /// Written under IsNotLimp whenever true, even if IsLimp is also true in the view.
        /// </summary>
        public Boolean IsNotLimp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isNotLimp;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isNotLimp = value;
                RaisePropertyChanged(nameof(IsNotLimp));
            }
        }

        /// <summary>
        /// Set only from the model's action type in SetModel; GetModel does not write it.
        /// </summary>
        public Boolean IsCall
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isCall;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isCall = value;
                RaisePropertyChanged(nameof(IsCall));
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Builds a range editor from a pair of Pars keys, taking each missing bound from the
        /// default range, and subscribes the editor so edits re-evaluate IsDefault. Example: a
        /// default of 2..10 with only the left key holding 3 yields 3..10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private RangeViewModel CreateRangeViewModel(ActionInFilter actionInFilter, ActionParameters nameLeft, ActionParameters nameRight, Range range = null)
        {
            Double left;
            Double right;

            // If there is no default range hardcode it to zero infinity
            if (range == null)
            {
                range = Range.ZeroToInfInstance;
            }

            // When the key is missing, TryGetValue returns false and the default bound replaces
            // the zero it leaves in left.
            if (!actionInFilter.Pars.TryGetValue(nameLeft, out left))
            {
                left = range.Left;
            }

            if (!actionInFilter.Pars.TryGetValue(nameRight, out right))
            {
                right = range.Right;
            }

            // The editor receives the loaded bounds together with the default range, and
            // AddRangeViewModel compares against the editor's DefaultValue when saving.
            RangeViewModel result = new RangeViewModel(new Range(left, right), range);
            result.PropertyChanged += RangeViewModel_PropertyChanged;
            return result;
        }

        /// <summary>
        /// Recomputes IsDefault by building a model through the parameterless GetModel and calling
        /// IsDefault on it. It is called from every change handler in this class and once at the
        /// end of SetModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateIsDefault()
        {
            // At initialization we don't want to set them to default
            // At initialization we don't need to compare because action is what was saved
            if (this.isInit)
            {
                return;
            }
            Boolean actionInFilterDef = GetModel().IsDefault();
            // Assigning only on a change avoids raising IsDefault's PropertyChanged when the
            // result is the same.
            if (actionInFilterDef != this.IsDefault)
            {
                IsDefault = actionInFilterDef;
            }
        }

        /// <summary>
        /// Handles property changes on the positions dialog subscribed in SetModel, and
        /// re-evaluates IsDefault.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PositionsDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Re-evaluates IsDefault when the sender raises a property change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PositionDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Reacts to adds, removes and resets of the stat range list. Edits inside an existing
        /// FilterStatRangeViewModel are not subscribed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StatRanges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Shared by every range editor built in CreateRangeViewModel, so any property change on
        /// any of them triggers a recompute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RangeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }
        #endregion
        #region Private Fields
        /// <summary>
        /// True only while SetModel is running; UpdateIsDefault returns early while it is set.
        /// </summary>
        private Boolean isInit;
        private FilterActionTypes filterActionType;
        private Boolean isHerosAction;
        private Boolean isSelected;
        private Boolean isDefault;
        private PositionsDialogViewModel positions;
        private Boolean isStatRangesAppliedToLeftVillains;
        private ListViewModel<FilterStatRange, FilterStatRangeViewModel> statRanges;
        /// <summary>
        /// Backs IsFirstNonFoldActionOnStreet.
        /// </summary>
        private Boolean isFirstActionInHand;
        /// <summary>
        /// Backs IsLastNonFoldActionOnStreet.
        /// </summary>
        private Boolean isLastActionInHand;
        private Boolean isFirstPlayersActionOnStreet;
        private Boolean isLastPlayersActionOnStreet;
        private Boolean isInPositionToEveryone;
        private Boolean isOutOfPositionToEveryone;
        private Boolean isStacksizeInBB;
        private Boolean isStacksizeInM;
        private RangeViewModel stacksizeRange;
        private RangeViewModel stacksizeToInitialPotRange;
        /// <summary>
        /// Backs IsEffStacksizeInBB.
        /// </summary>
        private Boolean isEffStackOnFirstActionInBB;
        /// <summary>
        /// Backs IsEffStacksizeInM.
        /// </summary>
        private Boolean isInitialEffStacksizeInM;
        private RangeViewModel effStackOnFirstActionRange;
        private Boolean isEffStackOnFirstActionAmongVpipedInBB;
        private Boolean isEffStackOnFirstActionAmongVpipedInM;
        private RangeViewModel effStacksizeAmonthVpipedRange;
        private RangeViewModel effStacksizeToPotRange;
        /// <summary>
        /// Backs EffStacksizeToPrevVillActionRange.
        /// </summary>
        private RangeViewModel effStacksizeToPreflopAggressorRange;
        private RangeViewModel effStacksizeToInitialPotRange;
        private Boolean isBetSizeInBB;
        private Boolean isBetSizeInM;
        private RangeViewModel betSizeRange;
        private RangeViewModel betSizeToPotRange;
        private RangeViewModel betSizeToInitialPotOnStreetRange;
        /// <summary>
        /// Backs BetSizeToPrevVillActionRange.
        /// </summary>
        private RangeViewModel betSizeToPreflopAggressorRange;
        private RangeViewModel betSizeToEffStackRange;
        private Boolean excludeAllIn;
        private Boolean onlyAllin;
        private Boolean isHero;
        private Boolean isNotHero;
        private Boolean isHeroInHand;
        private Boolean isReg;
        private Boolean isFish;
        private Boolean isFishOrAtLeastOneRegLeft;
        private RangeViewModel potBeforeActionRange;
        private Int32 playerId;
        private Boolean isFirstRaiseOnStreet;
        private Boolean isInPositionToPlayersVpiped;
        private Boolean isOutOfPositionToPlayersVpiped;
        private List<Int32> availablePlayerIds;
        private RangeViewModel playersLeftInHand;
        private Boolean postedStraddle;
        private Boolean notPostedStraddle;
        private Boolean isLimp;
        private Boolean isNotLimp;
        private Boolean isCall;
        #endregion
    }
}
