/*
 * Holds the per-street action part of a filter for editing. SetModel builds one
 * StreetFilterOptionsViewModel each for preflop, flop, turn and river from a Filter, and GetModel
 * writes them back, keeping only streets that differ from their default. The class tracks one
 * selected action and one selected action row across all four streets, deselecting the previous
 * item before marking the new one; selecting a row also records the street that owns it. Event
 * aggregator messages drive selection and the clearing of removed items, while action additions,
 * action removals and street-detail default changes recompute IsDefault. SetModel must run,
 * through the constructor flag or a later call, before any member that reads the four street view
 * models.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Acts both as a selectable tab, through IsSelected and Selected, and as the scope in which
    /// the actions and rows of its streets are selected.
    /// </summary>
    public class FilterActionTabViewModel : ViewModelBase<Filter>, ISelectable, ISelectionScope, IUndoRedoScope
    {
        /// <summary>
        /// SetModel passes this manager to each street view model it builds, so assigning a new
        /// manager later reaches the streets only after the next SetModel call.
        /// </summary>
        public UndoRedoManager UndoRedoManager { get; set; }

        #region Public Events

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check; IsSelected raises
        /// it only when the tab goes from unselected to selected.
        /// </summary>
        public event Action<FilterActionTabViewModel> Selected = x => { };

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Selection requests and changes of the actions and rows of this tab's streets come
        /// through the event aggregator; requests for items of another tab are ignored.
        /// </summary>
        public FilterActionTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel, object parent)
            : base(model, false, parent)
        {
            // Must be assigned before SetModel, which hands it to every street view model.
            UndoRedoManager = undoRedoManager;

            var events = Workflow.EventAggregator;
            events.GetEvent<ActionInFilterSelected>().Subscribe(OnActionSelectionRequested);
            events.GetEvent<ActionRowSelected>().Subscribe(OnActionRowSelectionRequested);
            events.GetEvent<ActionRemoved>().Subscribe(OnActionDeleted);
            // ActionRemoved has two handlers: OnActionDeleted clears the selection if the removed
            // action was the selected one, and OnActionRemoved recomputes IsDefault.
            events.GetEvent<ActionRemoved>().Subscribe(OnActionRemoved);
            events.GetEvent<ActionAdded>().Subscribe(OnActionAdded);
            // A row removal only clears the row selection when the removed row is the selected
            // one.
            events.GetEvent<ActionRowRemoved>().Subscribe(OnActionRowDeleted);

            // When setModel is false, the four street properties stay null until the caller
            // invokes SetModel.
            if (setModel)
            {
                SetModel(model);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Filter model)
        {
            // While this flag is set, OnActionStreetDetailsIsDefaultChanged returns without
            // recomputing, and a single recompute at the end covers the whole replacement.
            _modelUpdateInProgress = true;

            // A street the model does not hold gets a fresh StreetFilterOptions, so all four
            // street view models exist after SetModel.
            PreflopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Preflop)
                                                              ?? new StreetFilterOptions(), Streets.Preflop, UndoRedoManager);
            FlopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Flop)
                                                           ?? new StreetFilterOptions(), Streets.Flop, UndoRedoManager);
            TurnOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Turn)
                                                           ?? new StreetFilterOptions(), Streets.Turn, UndoRedoManager);
            RiverOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.River)
                                                            ?? new StreetFilterOptions(), Streets.River, UndoRedoManager);

            // A default-state change in the details of any street triggers a recompute of
            // IsDefault for the whole tab.
            PreflopOptions.StreetDetails.IsDefaultChanged += OnActionStreetDetailsIsDefaultChanged;
            FlopOptions.StreetDetails.IsDefaultChanged += OnActionStreetDetailsIsDefaultChanged;
            TurnOptions.StreetDetails.IsDefaultChanged += OnActionStreetDetailsIsDefaultChanged;
            RiverOptions.StreetDetails.IsDefaultChanged += OnActionStreetDetailsIsDefaultChanged;

            IsStreetsOr = model.IsStreetsOR;

            _modelUpdateInProgress = false;
            // Called explicitly because the flag suppressed any recompute while the streets were
            // being replaced.
            OnActionStreetDetailsIsDefaultChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Filter GetModel(Filter model)
        {
            // Mutates and returns the passed model: Streets is emptied, then refilled in preflop,
            // flop, turn, river order with only the non-default streets. For example, if only the
            // flop has settings, Streets ends up holding one entry.
            model.Streets.Clear();
            var preflopOptions = PreflopOptions.GetModel();
            if (!preflopOptions.IsDefault())
            {
                model.Streets.Add(preflopOptions);
            }
            var flopOptions = FlopOptions.GetModel();
            if (!flopOptions.IsDefault())
            {
                model.Streets.Add(flopOptions);
            }
            var turnOptions = TurnOptions.GetModel();
            if (!turnOptions.IsDefault())
            {
                model.Streets.Add(turnOptions);
            }
            var riverOptions = RiverOptions.GetModel();
            if (!riverOptions.IsDefault())
            {
                model.Streets.Add(riverOptions);
            }
            model.IsStreetsOR = IsStreetsOr;
            return model;
        }

        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // True only for a false-to-true transition, so setting true twice raises Selected
                // once; PropertyChanged is raised on every set.
                var setNewValue = !_isSelected && value;
                _isSelected = value;
                if (setNewValue)
                {
                    Selected(this);
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsStreetsOr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isStreetsOr; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isStreetsOr = value;
                RaisePropertyChanged(nameof(IsStreetsOr));
            }
        }

        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isDefault; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        public StreetFilterOptionsViewModel PreflopOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _preflopOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _preflopOptions = value;
                RaisePropertyChanged("PreflopOptions");
            }
        }

        public StreetFilterOptionsViewModel FlopOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _flopOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _flopOptions = value;
                RaisePropertyChanged("FlopOptions");
            }
        }

        public StreetFilterOptionsViewModel TurnOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _turnOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _turnOptions = value;
                RaisePropertyChanged("TurnOptions");
            }
        }

        public StreetFilterOptionsViewModel RiverOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _riverOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _riverOptions = value;
                RaisePropertyChanged("RiverOptions");
            }
        }

        public ActionInFilterViewModel SelectedAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedAction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _selectedAction = value;
                RaisePropertyChanged("SelectedAction");
            }
        }

        public ActionRowViewModel SelectedActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _selectedActionRow;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // OnSelectedStreetChanged runs before the field is updated, so SelectedStreet
                // already matches the new row when the SelectedActionRow notification goes out. A
                // null row clears SelectedStreet.
                if (value != _selectedActionRow)
                {
                    OnSelectedStreetChanged(value);
                    _selectedActionRow = value;
                    RaisePropertyChanged(nameof(SelectedActionRow));
                }
            }
        }

        public StreetFilterOptionsViewModel SelectedStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedStreet; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _selectedStreet = value;
                RaisePropertyChanged(nameof(SelectedStreet));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            // Selecting an action also selects the row that holds it. If no street holds the
            // action, GetParentActionRow returns null and the row selection is cleared. Sources of
            // any other type are ignored.
            switch (args.Source)
            {
                case ActionInFilterViewModel action:
                    SelectAction(action);
                    SelectActionRow(GetParentActionRow(action));
                    break;

                case ActionRowViewModel actionRow:
                    SelectActionRow(actionRow);
                    break;
            }
        }

        /// <summary>
        /// Selects an action
        /// </summary>
        /// <param name="action">Action to select</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectAction(ActionInFilterViewModel action)
        {
            // Reselecting the current action, or passing null when nothing is selected, returns
            // early without any notification.
            if (action == SelectedAction)
            {
                return;
            }

            //selecting another action, deselect old first
            if (SelectedAction != null)
            {
                SelectedAction.IsSelected = false;
            }

            SelectedAction = action;

            if (action != null)
            {
                // Sets IsSelected only when it is not already true, so an action that already
                // marked itself is not set a second time.
                if (!action.IsSelected)
                {
                    action.IsSelected = true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectActionRow(ActionRowViewModel actionRow)
        {
            // Mirrors SelectAction for rows; the SelectedActionRow setter also updates
            // SelectedStreet.
            if (actionRow == SelectedActionRow)
            {
                return;
            }

            if (SelectedActionRow != null)
            {
                SelectedActionRow.IsSelected = false;
            }
            SelectedActionRow = actionRow;

            if (actionRow != null)
            {
                if (!actionRow.IsSelected)
                {
                    actionRow.IsSelected = true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionRowViewModel GetParentActionRow(ActionInFilterViewModel action)
        {
            // Searches the streets in preflop, flop, turn, river order and returns the first row
            // whose Actions holds the action, or null when no row does.
            var parentActionRow = PreflopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action))
                                  ?? FlopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action))
                                  ?? TurnOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action))
                                  ?? RiverOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            return parentActionRow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(ActionRowViewModel actionRow)
        {
            // Lets the aggregator handlers tell rows of this tab apart from rows belonging to
            // other tabs.
            if (PreflopOptions.ActionRows.Contains(actionRow))
            {
                return true;
            }
            if (FlopOptions.ActionRows.Contains(actionRow))
            {
                return true;
            }
            if (TurnOptions.ActionRows.Contains(actionRow))
            {
                return true;
            }
            if (RiverOptions.ActionRows.Contains(actionRow))
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(ActionInFilterViewModel action)
        {
            // Any stops at the first row that holds the action, and the || chain skips the
            // remaining streets once a match is found.
            if (PreflopOptions.ActionRows.Any(x => x.Actions.Contains(action))
                || FlopOptions.ActionRows.Any(x => x.Actions.Contains(action))
                || TurnOptions.ActionRows.Any(x => x.Actions.Contains(action))
                || RiverOptions.ActionRows.Any(x => x.Actions.Contains(action))
            )
            {
                return true;
            }
            return false;
        }

        #endregion Public Methods

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionStreetDetailsIsDefaultChanged()
        {
            if (!_modelUpdateInProgress)
            {
                // True only when every row of every street has no actions and every street's
                // details report default, so a single action anywhere makes the tab non-default. A
                // street with no rows counts as empty, because All returns true on an empty list.
                IsDefault = PreflopOptions.ActionRows.All(x => x.Actions.Count == 0) && PreflopOptions.StreetDetails.IsDefault
                            && FlopOptions.ActionRows.All(x => x.Actions.Count == 0) && FlopOptions.StreetDetails.IsDefault
                            && TurnOptions.ActionRows.All(x => x.Actions.Count == 0) && TurnOptions.StreetDetails.IsDefault
                            && RiverOptions.ActionRows.All(x => x.Actions.Count == 0) && RiverOptions.StreetDetails.IsDefault;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectedStreetChanged(ActionRowViewModel actionRow)
        {
            // Expects the row's Parent to be its street view model; the cast throws if Parent is
            // of another type, and a null row yields a null street.
            SelectedStreet = (StreetFilterOptionsViewModel)actionRow?.Parent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRowSelectionRequested(ActionRowViewModel actionRow)
        {
            // Rows owned by another tab are ignored, so each tab only reacts to requests for its
            // own rows.
            if (Contains(actionRow))
            {
                SelectActionRow(actionRow);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionSelectionRequested(ActionInFilterViewModel action)
        {
            if (Contains(action))
            {
                SelectAction(action);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionDeleted(ActionInFilterViewModel action)
        {
            // Clearing goes through SelectAction(null), so the removed action is marked unselected
            // before the reference is dropped.
            if (SelectedAction == action)
            {
                SelectAction(null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRowDeleted(ActionRowViewModel actionRow)
        {
            if (SelectedActionRow == actionRow)
            {
                // Goes through SelectActionRow(null), which also clears SelectedStreet through the
                // setter.
                SelectActionRow(null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRowChanged(ActionRowViewModel actionRow)
        {
            OnActionStreetDetailsIsDefaultChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionAdded(ActionInFilterViewModel action)
        {
            // Adding an action changes the per-row action counts that IsDefault checks.
            OnActionStreetDetailsIsDefaultChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActionRemoved(ActionInFilterViewModel action)
        {
            // Removal can empty the last non-empty row, which can make the tab default again.
            OnActionStreetDetailsIsDefaultChanged();
        }

        #endregion Private Methods

        #region Private Fields

        /// <summary>
        /// True only while SetModel is replacing the four street view models.
        /// </summary>
        private bool _modelUpdateInProgress;
        private bool _isSelected;
        private bool _isStreetsOr;
        private bool _isDefault;

        private StreetFilterOptionsViewModel _preflopOptions;
        private StreetFilterOptionsViewModel _flopOptions;
        private StreetFilterOptionsViewModel _turnOptions;
        private StreetFilterOptionsViewModel _riverOptions;
        /// <summary>
        /// Set only through the SelectedAction setter, which SelectAction and the aggregator
        /// handlers use.
        /// </summary>
        private ActionInFilterViewModel _selectedAction;
        private ActionRowViewModel _selectedActionRow;
        private StreetFilterOptionsViewModel _selectedStreet;

        #endregion Private Fields
    }
}
