/*
 * Backs a dialog that collects the settings for cloning several filters at once, and exchanges
 * them with a MassCloneDialogResult. SetModel copies the result's values into bindable properties
 * and wraps the two positions and the two stack ranges in their own child view models. GetModel
 * writes the values back into a result object and unwraps those children. Every property setter
 * raises a change notification so bound controls pick up each assignment. IDataErrorInfo
 * validation applies only while cloning by a custom filter, and two commands create or clear that
 * filter through the filter editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using System.Windows;
using System.Windows.Input;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Derives from the generic ViewModelBase over MassCloneDialogResult and overrides its SetModel
    /// and GetModel pair. It implements IDataErrorInfo so the bound view can show the naming-rule
    /// and filter-template messages.
    /// </summary>
    public class MassCloneDialogViewModel : ViewModelBase<MassCloneDialogResult>, IDataErrorInfo
    {
        /// <summary>
        /// Set from the constructor argument and exposed unchanged through FiltersToClone; as a
        /// List it is held by reference, so changes the caller makes to that list are visible here.
        /// </summary>
        private List<int> filtersToClone;

        /// <summary>
        /// Starts as true, so before SetModel assigns it the view model reports cloning by
        /// parameters.
        /// </summary>
        private bool cloneByParameters = true;
        private PositionsDialogViewModel playerPosition;
        private PositionsDialogViewModel villainPosition;
        private RangeViewModel effStackRange;
        private bool isEffStacksizeInBB;
        private bool isEffStacksizeInM;
        private bool isEffStacksizeAmongVpiped;
        private RangeViewModel initialStacksizeRange;
        private bool isInitialStacksizeInBB;
        private bool isInitialStacksizeInM;
        private bool applyDisplayConditions;
        private bool cloneByCustomFilter;
        private Filter customFilter;
        private string suffix;
        private string prefix;
        private string substringToReplace;
        private string replaceStringValue;


        public List<int> FiltersToClone
        {
            get { return filtersToClone; }
            set { filtersToClone = value; }
        }


        /// <summary>
        /// Stores the list and builds both commands. The remove command gets IsCustomFilterAssigned
        /// as its second argument, the can-execute predicate, so removal is tied to a filter being
        /// set.
        /// </summary>
        public MassCloneDialogViewModel(List<int> filtersToClone, MassCloneDialogResult initialDialogResult)
            : base(initialDialogResult, true, null)
        {
            FiltersToClone = filtersToClone;
            CreateCustomFilterCommand = new RelayCommand(CreateCustomFilter);
            RemoveCustomFilterCommand = new RelayCommand(RemoveCustomFilter, IsCustomFilterAssigned);
        }

        /// <summary>
        /// Mvvm.
        /// ViewModel assigns its properties from the passed model
        /// </summary>
        /// <param name="model">Dialog result to take the values from</param>
        public override void SetModel(MassCloneDialogResult model)
        {
            CloneByParameters = model.CloneByParameters;
            // A new child view model is built for each position and range on every call. This
            // replaces any earlier child instances the view was bound to, and the setters notify
            // the view of the new ones.
            PlayerPosition = new PositionsDialogViewModel(model.PlayerPosition);
            VillainPosition = new PositionsDialogViewModel(model.VillainPosition);
            EffStackRange = new RangeViewModel(model.EffStackOnFirstActionRange, null, null);
            IsEffStacksizeInBB = model.IsEffStacksizeInBB;
            // The model holds a single unit flag, so the M flag is derived as its negation. For
            // example, a model with IsEffStacksizeInBB false gives IsEffStacksizeInBB false and
            // IsEffStacksizeInM true.
            IsEffStacksizeInM = !model.IsEffStacksizeInBB;
            IsEffStacksizeAmongVpiped = model.IsEffStackAmongVpiped;
            InitialStacksizeRange = new RangeViewModel(model.InitialStacksizeRange, null, null);
            IsInitialStacksizeInBB = model.IsInitialStacksizeInBB;
            IsInitialStacksizeInM = !model.IsInitialStacksizeInBB;
            ApplyDisplayConditions = model.ApplyDisplayConditions;
            CloneByCustomFilter = model.CloneByCustomFilter;
            CustomFilter = model.CustomFilter;
            Suffix = model.Suffix;
            Prefix = model.Prefix;
            SubstringToReplace = model.SubstringToReplace;
            ReplaceStringValue = model.ReplaceStringValue;
        }

        /// <summary>
        /// Mvvm
        /// Copy parameters from this ViewModel to the passed model and return it
        /// </summary>
        /// <param name="model">Dialog result to fill</param>
        /// <returns>The filled model</returns>
        public override MassCloneDialogResult GetModel(MassCloneDialogResult model)
        {
            // Fills the passed instance and returns that same instance. The child view models are
            // dereferenced here, so SetModel must have run first to create them.
            model.CloneByParameters = CloneByParameters;
            model.PlayerPosition = PlayerPosition.GetModel();
            model.VillainPosition = VillainPosition.GetModel();
            model.EffStackOnFirstActionRange = EffStackRange.GetModel();
            // Only the BB flags are written back. The M flags are not stored, and the next
            // SetModel rebuilds them as the negation of BB.
            model.IsEffStacksizeInBB = IsEffStacksizeInBB;
            model.IsEffStackAmongVpiped = IsEffStacksizeAmongVpiped;
            model.InitialStacksizeRange = InitialStacksizeRange.GetModel();
            model.IsInitialStacksizeInBB = IsInitialStacksizeInBB;
            model.ApplyDisplayConditions = ApplyDisplayConditions;
            model.CloneByCustomFilter = CloneByCustomFilter;
            model.CustomFilter = CustomFilter;
            model.Prefix = Prefix;
            model.Suffix = Suffix;
            model.SubstringToReplace = SubstringToReplace;
            model.ReplaceStringValue = ReplaceStringValue;

            return model;
        }

        public bool CloneByParameters
        {
            get { return cloneByParameters; }
            set
            {
                cloneByParameters = value;
                RaisePropertyChanged("CloneByParameters");
            }
        }

        public PositionsDialogViewModel PlayerPosition
        {
            get { return playerPosition; }
            set
            {
                playerPosition = value;
                RaisePropertyChanged("PlayerPosition");
            }
        }

        public PositionsDialogViewModel VillainPosition
        {
            get { return villainPosition; }
            set
            {
                villainPosition = value;
                RaisePropertyChanged("VillainPosition");
            }
        }

        /// <summary>
        /// Effective stack on the first action range properties
        /// </summary>
        public RangeViewModel EffStackRange
        {
            get { return effStackRange; }
            set
            {
                effStackRange = value;
                RaisePropertyChanged("EffStackRange");
            }
        }

        public bool IsEffStacksizeInBB
        {
            get { return isEffStacksizeInBB; }
            set
            {
                isEffStacksizeInBB = value;
                RaisePropertyChanged("IsEffStacksizeInBB");
            }
        }

        /// <summary>
        /// Paired with IsEffStacksizeInBB, but neither setter updates the other; they are kept
        /// opposite only by SetModel.
        /// </summary>
        public bool IsEffStacksizeInM
        {
            get { return isEffStacksizeInM; }
            set
            {
                isEffStacksizeInM = value;
                RaisePropertyChanged("IsEffStacksizeInM");
            }
        }

        public bool IsEffStacksizeAmongVpiped
        {
            get { return isEffStacksizeAmongVpiped; }
            set
            {
                isEffStacksizeAmongVpiped = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpiped");
            }
        }

        /// <summary>
        /// Initial stacksize range properties
        /// </summary>
        public RangeViewModel InitialStacksizeRange
        {
            get { return initialStacksizeRange; }
            set
            {
                initialStacksizeRange = value;
                RaisePropertyChanged("InitialStacksizeRange");
            }
        }

        public bool IsInitialStacksizeInBB
        {
            get { return isInitialStacksizeInBB; }
            set
            {
                isInitialStacksizeInBB = value;
                RaisePropertyChanged("IsInitialStacksizeInBB");
            }
        }
        /// <summary>
        /// As with the effective-stack pair, this flag is set only by SetModel as the negation of
        /// IsInitialStacksizeInBB and is not written back by GetModel.
        /// </summary>
        public bool IsInitialStacksizeInM
        {
            get { return isInitialStacksizeInM; }
            set
            {
                isInitialStacksizeInM = value;
                RaisePropertyChanged("IsInitialStacksizeInM");
            }
        }

        public bool ApplyDisplayConditions
        {
            get { return applyDisplayConditions; }
            set
            {
                applyDisplayConditions = value;
                RaisePropertyChanged("ApplyDisplayConditions");
            }
        }

        /// <summary>
        /// Turns validation on: the indexer and Error return messages only while this is true.
        /// </summary>
        public bool CloneByCustomFilter
        {
            get { return cloneByCustomFilter; }
            set
            {
                cloneByCustomFilter = value;
                RaisePropertyChanged("CloneByCustomFilter");
            }
        }

        public Filter CustomFilter
        {
            get { return customFilter; }
            set
            {
                customFilter = value;
                RaisePropertyChanged("CustomFilter");
            }
        }
        
        public string Suffix
        {
            get { return suffix; }
            set
            {
                suffix = value;
                RaisePropertyChanged("Suffix");
            }
        }

        public string Prefix
        {
            get { return prefix; }
            set
            {
                prefix = value;
                RaisePropertyChanged("Prefix");
            }
        }

        public string SubstringToReplace
        {
            get { return substringToReplace; }
            set
            {
                substringToReplace = value;
                RaisePropertyChanged("SubstringToReplace");
            }
        }

        public string ReplaceStringValue
        {
            get { return replaceStringValue; }
            set
            {
                replaceStringValue = value;
                RaisePropertyChanged("ReplaceStringValue");
            }
        }

        /// <summary>
        /// IDataErrorInfo interface
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // With custom-filter cloning off, nothing is validated, whatever the naming fields
                // hold.
                if (!CloneByCustomFilter)
                {
                    return null;
                }

                // Naming passes if the prefix or suffix is non-blank, or if both the search
                // substring and its replacement are non-blank. Example: with prefix and suffix
                // empty, SubstringToReplace "abc" and ReplaceStringValue of a single space, this
                // check fails because whitespace-only counts as blank.
                if (String.IsNullOrWhiteSpace(Prefix) && String.IsNullOrWhiteSpace(Suffix) && (String.IsNullOrWhiteSpace(SubstringToReplace) || String.IsNullOrWhiteSpace(ReplaceStringValue)))
                {
                    return Properties.PopupHudEditor.WrongNamingRules;
                }

                // Checked after the naming rules, so when both are wrong only the naming message
                // appears. columnName is never read, so every bound property reports the same
                // message.
                return CustomFilter == null ? Properties.PopupHudEditor.SelectFilterTemplate : null;
            }

        }

        /// <summary>
        /// IDataErrorInfo interface
        /// </summary>
        public string Error
        {
            get
            {
                // Repeats the indexer's checks in the same order, so the object-level error
                // matches the per-property message.
                if (!CloneByCustomFilter)
                {
                    return null;
                }

                if (String.IsNullOrWhiteSpace(Prefix) && String.IsNullOrWhiteSpace(Suffix) && (String.IsNullOrWhiteSpace(SubstringToReplace) || String.IsNullOrWhiteSpace(ReplaceStringValue)))
                {
                    return Properties.PopupHudEditor.WrongNamingRules;
                }

                return CustomFilter == null ? Properties.PopupHudEditor.SelectFilterTemplate : null;
            }
        }

        /// <summary>
        /// Create new filter command
        /// </summary>
        public ICommand CreateCustomFilterCommand { get; set; }
        /// <summary>
        /// Clears CustomFilter through RemoveCustomFilter. It is created in the constructor with
        /// IsCustomFilterAssigned as its can-execute predicate.
        /// </summary>
        public ICommand RemoveCustomFilterCommand { get; set; }

        /// <summary>
        /// Show filter creation dialog and set its result to CustomFilter
        /// </summary>
        private void CreateCustomFilter()
        {
            Filter filter = null;

            // Resolves the filter editor service through Workflow.Get, opens its editor dialog on
            // a new empty Filter and takes whatever filter it returns.
            filter = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(new Filter());

            // A null result leaves any previously assigned CustomFilter unchanged.
            if (filter == null)
            {
                return;
            }

            // Assigning through the property raises the change notification, so the view sees the
            // new filter.
            CustomFilter = filter;
        }

        /// <summary>
        /// Setting CustomFilter to null makes IsCustomFilterAssigned return false. While
        /// CloneByCustomFilter is on and the naming rules pass, validation then reports the
        /// select-filter-template message.
        /// </summary>
        private void RemoveCustomFilter()
        {
            CustomFilter = null;
        }

        /// <summary>
        /// Can-execute predicate for RemoveCustomFilterCommand; it returns true exactly when
        /// CustomFilter is non-null.
        /// </summary>
        private bool IsCustomFilterAssigned()
        {
            return CustomFilter != null;
        }

    }
}
