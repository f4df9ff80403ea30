/*
 * View model for editing one Filter, built from five tab view models. SetModel gives each tab a
 * share of the filter and, apart from the preflop tab, its own new UndoRedoManager, so undo
 * history is kept per tab. Each tab reports its selection through Selected, which records it in
 * SelectedTab. UndoExecute and RedoExecute then act only on that tab's history. GetModel writes
 * the name, every tab and the second-diagram flag back into a Filter. A rename is saved to the
 * repository at once, while the other edits are saved through SaveCommand.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;
using Point = System.Windows.Point;

namespace ZenreVex.FilterEditor
{
    public class FilterViewModel : ViewModelBase<Filter>
    {
        #region Fields

        public UndoRedoManager UndoRedoManager;
        private string name;
        private bool isNameInEditMode;
        private FilterActionTabViewModel actionTab;
        private HandStrengthTabViewModel handStrengthTab;
        private PreflopTabViewModel preflopTab;
        private BetSizingTabViewModel betSizing;
        private FilterGroupsTabViewModel groups;
        private bool isActionDetailsCollapsed;
        private object selectedTab;
        private bool buildSecondDiagram = false;
        private bool isSelected;
        private bool isEditingBlocked;
        private ICommand saveCommand;
        private ICommand cloneCommand;

        #endregion Fields

        #region Methods

        public FilterViewModel(Filter model)
            : base(model)
        {
            InitCommands();
        }

        /// <summary>
        /// Subscriptions are attached before ActionTab is selected, so that selecting it can update
        /// SelectedTab and make it the starting tab for undo and redo.
        /// </summary>
        public override void SetModel(Filter model)
        {
            Name = model.Name;

            ActionTab = new FilterActionTabViewModel(model, new UndoRedoManager(), true, this);
            HandStrengthTab = new HandStrengthTabViewModel(model, new UndoRedoManager(), true, this);
            PreflopTab = new PreflopTabViewModel(model, true, null);
            BetSizing = new BetSizingTabViewModel(model, new UndoRedoManager(), null);
            Groups = new FilterGroupsTabViewModel(model, new UndoRedoManager(), null);
            ActionTab.Selected += Selected;
            HandStrengthTab.Selected += Selected;
            PreflopTab.Selected += Selected;
            BetSizing.Selected += Selected;
            Groups.Selected += Selected;

            ActionTab.IsSelected = true;

            BuildSecondDiagram = model.BuildSecondDiagram;

            // Editing is blocked only for a locked filter that is also hidden in the editor or
            // whose pack is not purchased. Example: locked, visible and purchased gives false.
            IsEditingBlocked = model.IsLocked && (model.IsHiddenInEditor || !LicenseProvider.IsPackPurchased(model.PackId));
        }

        /// <summary>
        /// Each tab writes its own part into the same model instance. The name is trimmed here, not
        /// when it is set.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            model.Name = Name?.Trim();
            ActionTab.GetModel(model);
            HandStrengthTab.GetModel(model);
            PreflopTab.GetModel(model);
            BetSizing.GetModel(model);
            Groups.GetModel(model);

            model.BuildSecondDiagram = BuildSecondDiagram;

            return model;
        }

        public string Name
        {
            get { return name; }
            // Null or whitespace values are ignored, so the name is never cleared. The first
            // assignment, made from SetModel while name is still null, only stores the value.
            // Later changes also load the stored filter by Model.Id, rename it and save it
            // straight away, so a rename persists without SaveCommand.
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (name != value)
                    {
                        if (name != null)
                        {
                            var filter = Workflow.Get<Repository<Filter>>().GetById(Model.Id);
                            if (filter != null)
                            {
                                filter.Name = value;
                                filter.SaveEntity();
                            }
                        }
                        name = value;
                        RaisePropertyChanged("Name");
                    }
                }
            }
        }

        public bool IsNameInEditMode
        {
            get { return isNameInEditMode; }
            set
            {
                isNameInEditMode = value;
                RaisePropertyChanged("IsNameInEditMode");
            }
        }

        public FilterActionTabViewModel ActionTab
        {
            get { return actionTab; }
            set
            {
                actionTab = value;
                RaisePropertyChanged("ActionTab");
            }
        }

        public HandStrengthTabViewModel HandStrengthTab
        {
            get { return handStrengthTab; }
            set
            {
                handStrengthTab = value;
                RaisePropertyChanged("HandStrengthTab");
            }
        }

        public PreflopTabViewModel PreflopTab
        {
            get { return preflopTab; }
            set
            {
                preflopTab = value;
                RaisePropertyChanged("PreflopTab");
            }
        }

        public BetSizingTabViewModel BetSizing
        {
            get { return betSizing; }
            set
            {
                betSizing = value;
                RaisePropertyChanged("BetSizing");
            }
        }

        public FilterGroupsTabViewModel Groups
        {
            get { return groups; }
            set
            {
                groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        public bool IsActionDetailsCollapsed
        {
            get { return isActionDetailsCollapsed; }
            set
            {
                isActionDetailsCollapsed = value;
                RaisePropertyChanged("IsActionDetailsCollapsed");
            }
        }

        public object SelectedTab
        {
            get { return selectedTab; }
            set
            {
                selectedTab = value;
                RaisePropertyChanged("SelectedTab");
            }
        }

        public bool BuildSecondDiagram
        {
            get { return buildSecondDiagram; }
            set
            {
                buildSecondDiagram = value;
                RaisePropertyChanged("BuildSecondDiagram");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsEditingBlocked
        {
            get { return isEditingBlocked; }
            set
            {
                isEditingBlocked = value;
                RaisePropertyChanged("IsEditingBlocked");
            }
        }

        /// <summary>
        /// Handler shared by all five tabs' Selected events. The sender becomes the target for undo
        /// and redo.
        /// </summary>
        private void Selected(object sender)
        {
            SelectedTab = sender;
        }

        /// <summary>
        /// Does nothing when the selected tab has no undo scope or no undo steps.
        /// </summary>
        public void UndoExecute()
        {
            if (SelectedTab is IUndoRedoScope && ((IUndoRedoScope)SelectedTab).UndoRedoManager.HasUndoOperations)
            {
                ((IUndoRedoScope)SelectedTab).UndoRedoManager.Undo();
            }
        }

        /// <summary>
        /// Mirrors UndoExecute for the redo history of the selected tab.
        /// </summary>
        public void RedoExecute()
        {
            if (SelectedTab is IUndoRedoScope && ((IUndoRedoScope)SelectedTab).UndoRedoManager.HasRedoOperations)
            {
                ((IUndoRedoScope)SelectedTab).UndoRedoManager.Redo();
            }
        }

        private void InitCommands()
        {
            SaveCommand = new RelayCommand(SaveExecute);
        }

        public ICommand SaveCommand
        {
            get { return saveCommand; }
            set { saveCommand = value; }
        }

        public ICommand CloneCommand
        {
            get { return cloneCommand; }
            set { cloneCommand = value; }
        }

        /// <summary>
        /// A new RelayCommand is created on each read of this property.
        /// </summary>
        public ICommand RenameCommand
        {
            get { return new RelayCommand(RenameExecute); }
        }

        /// <summary>
        /// Builds the model through the base class's parameterless GetModel and saves it as an
        /// entity.
        /// </summary>
        public void SaveExecute()
        {
            GetModel().SaveEntity();
        }

        /// <summary>
        /// Only switches the name into edit mode. The new value is applied through the Name setter.
        /// </summary>
        private void RenameExecute()
        {
            IsNameInEditMode = true;
        }
        #endregion Methods
    }
}
