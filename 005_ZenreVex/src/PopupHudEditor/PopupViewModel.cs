/*
 * Edits a popup made of tab pages: SetModel turns a Popup into page view models and tab settings,
 * and GetModel writes them back into a given Popup. Adding, removing, pasting and mass cloning
 * tabs all go through InsertStatPage and RemoveStatPage. These push inverse operations onto
 * TabsUndoRedoManager and attach or detach each page's Selected and Unselected handlers. Those
 * handlers keep SelectedStatPage in step with whichever page changes its IsSelected. Tab placement
 * is held both as TabsPlacement and as the flags IsTabsVertical and IsTabsBottom, and their
 * setters keep all three consistent.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{

    public partial class PopupViewModel : ViewModelBase<Popup>, IParent, IMultipleFiltersContainer, IMassCloneable
    {
        /// <summary>
        /// True only while SetModel runs, so that choosing the first page there does not trigger a
        /// garbage collection in the SelectedStatPage setter.
        /// </summary>
        bool ignoreSetStatPageIsSelected;
        bool isRootPopup;


        public bool IsRootPopup
        {
            get { return isRootPopup; }
            set { isRootPopup = value; }
        }

        /// <summary>
        /// Records only tab-level operations, that is inserts and removals of pages.
        /// </summary>
        public UndoRedoManager TabsUndoRedoManager;

        #region Fields

        ObservableCollection<StatPageViewModel> statPages;

        private StatPageViewModel selectedStatPage;

        private PopupTabsPlacement tabsPlacement;
        private bool isSmallerTabs;
        private string background;

        private ColorPickerViewModel backgroundColorPicker;

        bool isTabsVertical;
        bool isTabsBottom;
        #endregion Fields

        #region Properties

        public override void SetModel(Popup model)
        {
            ignoreSetStatPageIsSelected = true;

            // Each page gets its own UndoRedoManager, separate from TabsUndoRedoManager. No tab
            // undo entries are pushed here because StatPages is replaced as a whole rather than
            // filled through InsertStatPage.
            StatPages = model.StatPages.ToObservableCollection(x => new StatPageViewModel(x, new UndoRedoManager(), this));

            // Null when the model has no pages.
            SelectedStatPage = StatPages.FirstOrDefault();

            Background = model.Background;
            // BackgroundColorPicker must already exist, which is why the constructor creates it
            // before calling SetModel.
            BackgroundColorPicker.SelectedColor = model.Background;
            IsSmallerTabs = model.IsSmallerTabsSize;
            // TabsPlacement is not copied; it is derived from the two flags. For LeftTop,
            // IsTabsBottom = false first sets TopLeft because the vertical flag is still false,
            // then IsTabsVertical = true sets LeftTop. For BottomLeft, the bottom setter sets
            // BottomLeft, and the following false vertical flag keeps it because the bottom flag
            // is already true.
            IsTabsBottom = model.TabsPlacement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = model.TabsPlacement == PopupTabsPlacement.LeftTop;
            ignoreSetStatPageIsSelected = false;
        }

        /// <summary>
        /// Fills the passed instance in place and returns that same instance, replacing its
        /// StatPages with a fresh list built from each page's GetModel.
        /// </summary>
        public override Popup GetModel(Popup model)
        {
            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();

            model.Background = Background;
            model.IsSmallerTabsSize = IsSmallerTabs;
            model.TabsPlacement = TabsPlacement;

            return model;
        }

        public ObservableCollection<StatPageViewModel> StatPages
        {
            get { return statPages; }
            set
            {
                statPages = value;
                RaisePropertyChanged("StatPages");
            }
        }


        /// <summary>
        /// Null when there are no pages.
        /// </summary>
        public StatPageViewModel FirstStatPage
        {
            get { return StatPages.FirstOrDefault(); }
        }

        public StatPageViewModel SelectedStatPage
        {
            get { return selectedStatPage; }
            set
            {
                // Computed before the field changes: true only when a different page is chosen
                // outside SetModel.
                bool setStatPageIsSelected = selectedStatPage != value && !ignoreSetStatPageIsSelected;

                // The field is assigned before IsSelected is set. If that re-enters this setter
                // through SelectTab, the nested call sees the same page and skips the collection.
                selectedStatPage = value;

                if (value != null && !value.IsSelected)
                {
                    value.IsSelected = true;
                }

                RaisePropertyChanged("SelectedStatPage");

                if (!setStatPageIsSelected)
                    return;

                // Runs once for each real change of tab, for example when the user clicks another
                // tab.
                GCHelper.CollectAndLog();
            }
        }



        public PopupTabsPlacement TabsPlacement
        {
            get { return tabsPlacement; }
            set
            {
                tabsPlacement = value;
                RaisePropertyChanged("TabsPlacement");
            }
        }

        public bool IsSmallerTabs
        {
            get { return isSmallerTabs; }
            set
            {
                isSmallerTabs = value;
                RaisePropertyChanged("IsSmallerTabs");
            }
        }

        public string Background
        {
            get { return background; }
            set
            {
                background = value;

                RaisePropertyChanged("Background");
            }
        }

        public ColorPickerViewModel BackgroundColorPicker
        {
            get { return backgroundColorPicker; }
            set
            {
                backgroundColorPicker = value;

                RaisePropertyChanged("BackgroundColorPicker");
            }
        }

        public bool IsTabsVertical
        {
            get
            {
                return isTabsVertical;
            }
            set
            {
                this.isTabsVertical = value;

                if (value)
                {
                    // The field above is already true, so the bottom setter's TopLeft branch is
                    // skipped and LeftTop stands. The two flags are mutually exclusive, and both
                    // false means TopLeft.
                    IsTabsBottom = false;
                    TabsPlacement = PopupTabsPlacement.LeftTop;
                }

                // Turning the flag off falls back to TopLeft only when tabs are not at the bottom.
                // This keeps a call from the IsTabsBottom setter from overwriting BottomLeft.
                if (!value && !IsTabsBottom)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }

                RaisePropertyChanged("IsTabsVertical");
            }
        }

        public bool IsTabsBottom
        {
            get
            {
                return isTabsBottom;
            }
            set
            {
                this.isTabsBottom = value;

                // Mirrors IsTabsVertical: the field is set first so the vertical setter, called
                // with false, leaves BottomLeft in place.
                if (value)
                {
                    IsTabsVertical = false;
                    TabsPlacement = PopupTabsPlacement.BottomLeft;
                }

                if (!value && !IsTabsVertical)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }

                RaisePropertyChanged("IsTabsBottom");
            }
        }

        #endregion Properties

        #region Commands

        public ICommand AddNewTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> RemoveTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> PasteCommand { get; set; }
        public RelayCommand<StatPageViewModel> MassClonePageCommand
        {
            get
            {
                // A new command is built on every get. The dialog receives the page's filter ids
                // with zeros and duplicates removed, and a null result leaves the popup unchanged.
                return new RelayCommand<StatPageViewModel>(
                    (x) =>
                    {
                        var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(x.GetFilterIds().NotEqual(0).Distinct().ToList());

                        if (dialogResult != null)
                        {
                            var massCloneHelper = new MassCloneHelper();
                            // The copy keeps only the title. Its items come from mass cloning each
                            // item of x, all sharing one MassCloneHelper.
                            var newStatPage = new StatPageViewModel(new StatPage() { Title = x.Title }, new UndoRedoManager(), this);

                            // Marked selected before insertion so that InsertStatPage makes it the
                            // SelectedStatPage.
                            newStatPage.IsSelected = true;

                            x.StatPageItems.Select(item => item.MassClone(dialogResult, newStatPage, massCloneHelper)).Cast<StatPageItemViewModel>().ForEach(item => newStatPage.AddItem(item, true));

                            // Appends through InsertStatPage, so the new tab can be undone from
                            // TabsUndoRedoManager.
                            AddStatPage(newStatPage);
                        }
                    }, x => x != null && x.GetFilterIds().Any()
                    );
            }
        }


        public ICommand TabsUndoCommand
        {
            get
            {
                // Can execute only while the manager holds undo operations; a new command is built
                // on every get.
                return new RelayCommand(TabsUndoRedoManager.Undo, () => TabsUndoRedoManager.HasUndoOperations);
            }
        }

        public ICommand TabsRedoCommand
        {
            get
            {
                return new RelayCommand(TabsUndoRedoManager.Redo, () => TabsUndoRedoManager.HasRedoOperations);
            }
        }

        public RelayCommand<PopupTabsPlacement> SwitchTabsPlacementCommand
        {
            get
            {
                // Disabled when the requested placement is already the current one.
                return new RelayCommand<PopupTabsPlacement>(SwitchTabsPlacementExecute, (x) => TabsPlacement != x);
            }
        }

        #endregion Commands

        #region Ctor

        /// <summary>
        /// Each page keeps its own undo history; adding, removing and moving tabs go to
        /// TabsUndoRedoManager.
        /// </summary>
        public PopupViewModel(Popup model, object parent)
            : base(model, false, parent)
        {
            // Created before any page is inserted, since InsertStatPage pushes onto it.
            TabsUndoRedoManager = new UndoRedoManager();
            // Created before SetModel, which writes its SelectedColor. Its SelectedColorChanged
            // event keeps Background in step with the picker.
            BackgroundColorPicker = new ColorPickerViewModel(model.Background);
            BackgroundColorPicker.SelectedColorChanged += SetBackground;
            InitializeCommands();
            SetModel(model);
            // Pages built by SetModel bypass InsertStatPage, so their handlers are attached here.
            // Pages added later get them in InsertStatPage.
            StatPages.ForEach(x =>
            {
                x.Selected += SelectTab;
                x.Unselected += unselectTab;
            });
        }

        private void InitializeCommands()
        {
            AddNewTabCommand = new RelayCommand(() =>
            {
                // The transaction groups the insert's undo entry under one name.
                using (new UndoTransaction(TabsUndoRedoManager, "AddNewTab"))
                {
                    var page = new StatPageViewModel(new StatPage { Title = "New tab" }, new UndoRedoManager(), this);
                    AddStatPage(page);
                    // Selected after insertion, once InsertStatPage has attached the Selected
                    // handler that updates SelectedStatPage.
                    page.IsSelected = true;
                }
            });

            RemoveTabCommand = new RelayCommand<StatPageViewModel>(
                (x) =>
                {
                    using (new UndoTransaction(TabsUndoRedoManager, "RemoveTab"))
                    {
                        var index = StatPages.IndexOf(x);

                        // A page that is not in the list is ignored.
                        if (index < 0)
                            return;                      

                        RemoveStatPage(x);

                        // Selects the neighbour that took the removed index, otherwise the
                        // previous page. With [A, B, C], removing C at index 2 selects B at index
                        // 1, and removing A selects B, now at index 0. Removing the only page
                        // selects nothing.
                        if (StatPages.Count > index)
                        {
                            StatPages[index].IsSelected = true;
                        }
                        else if (index > 0)
                        {
                            StatPages[index - 1].IsSelected = true;
                        }
                    }
                });

            PasteCommand = new RelayCommand<StatPageViewModel>(
                (x) =>
                {
                    StatPageViewModel newItem;

                    // Inserts at x's position, pushing x right. With no x, or one not in the list,
                    // the page is appended.
                    var i = x != null ? StatPages.IndexOf(x) : StatPages.Count;

                    if (i < 0)
                        i = StatPages.Count;

                    // The buffered page's model is cloned so the pasted tab does not share a model
                    // with its source, and the tab gets a fresh UndoRedoManager.
                    newItem = new StatPageViewModel(ZenreVex.Common.Buffer.GetData<StatPageViewModel>().GetModel().Clone(), new UndoRedoManager(), this);

                    InsertStatPage(i, newItem);
                },
                CanPaste
                );
        }


        #endregion Ctor

        private void SetBackground(string color)
        {
            Background = color;
        }


        public void SwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            TabsPlacement = placement;

            IsTabsBottom = placement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = placement == PopupTabsPlacement.LeftTop;
        }

        bool CanPaste(StatPageViewModel a)
        {
            // The argument is ignored: pasting is enabled whenever the buffer holds a page.
            return ZenreVex.Common.Buffer.GetData<StatPageViewModel>() != null;
        }

        public void AddStatPage(StatPageViewModel statPage)
        {
            InsertStatPage(StatPages.Count, statPage);
        }

        public void InsertStatPage(int index, StatPageViewModel statPage)
        {
            // The undo entry is pushed before the page is inserted, and undoing it removes the
            // page again.
            Action<PopupViewModel> undo = (x) =>
            {
                x.RemoveStatPage(statPage);
            };

            TabsUndoRedoManager.Push(new UndoRedoOperation<PopupViewModel>(undo), this, "InsertStatPage");

            StatPages.Insert(index, statPage);

            // These handlers route each page's selection changes back into SelectedStatPage.
            statPage.Selected += new Action<StatPageViewModel>(SelectTab);
            statPage.Unselected += new Action<StatPageViewModel>(unselectTab);

            // A page already marked selected, such as a mass cloned one, becomes the current tab
            // at once.
            if (statPage.IsSelected)
            {
                SelectedStatPage = statPage;
            }

            statPage.Parent = this;
        }

        public void RemoveStatPage(StatPageViewModel statPage)
        {
            // The index is taken before removal so that undo reinserts the page at its old
            // position.
            var index = StatPages.IndexOf(statPage);

            Action<PopupViewModel> undo = (x) =>
                        {
                            x.InsertStatPage(index, statPage);
                        };

            TabsUndoRedoManager.Push(new UndoRedoOperation<PopupViewModel>(undo), this, "RemoveStatPage");

            StatPages.Remove(statPage);

            // A new delegate for the same target and method compares equal, so these lines detach
            // the handlers attached in InsertStatPage.
            statPage.Selected -= new Action<StatPageViewModel>(SelectTab);
            statPage.Unselected -= new Action<StatPageViewModel>(unselectTab);
        }

        /// <summary>
        /// Returns border widths as left, top, right, bottom, leaving room for the tab strip. Top
        /// tabs take 20 or 35 at the top depending on IsSmallerTabs, vertical tabs take 50 on the
        /// left, and any other placement, such as BottomLeft, takes 50 at the bottom. The remaining
        /// sides get 2.
        /// </summary>
        public Thickness GetNonWorkingAreaThickness()
        {
            if (TabsPlacement == PopupTabsPlacement.TopLeft)
            {
                if (IsSmallerTabs)
                {
                    return new Thickness(2, 20, 2, 2);
                }
                else
                {
                    return new Thickness(2, 35, 2, 2);
                }
            }
            else if (TabsPlacement == PopupTabsPlacement.LeftTop)
            {
                return new Thickness(50, 2, 2, 2);
            }
            else
            {
                return new Thickness(2, 2, 2, 50);
            }
        }

        void unselectTab(StatPageViewModel obj)
        {
            // Clears the selection whichever page raised Unselected, since obj is not checked.
            SelectedStatPage = null;
        }

        void SelectTab(StatPageViewModel obj)
        {
            SelectedStatPage = obj;
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPages;
        }

        public IEnumerable<int> GetFilterIds()
        {
            // Ids are not filtered here; MassClonePageCommand removes zeros and duplicates itself.
            return StatPages.SelectMany(x => x.GetFilterIds());
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // Background and tab settings come from a new Popup, not from this one. Only the pages
            // are cloned, each with the new popup as parent and all sharing the given helper.
            var newPopup = new PopupViewModel(new Popup(), parent);

            // AddStatPage records each insertion on the new popup's own TabsUndoRedoManager.
            StatPages.ForEach(x => newPopup.AddStatPage((StatPageViewModel)x.MassClone(dialogResult, newPopup, massCloneHelper)));

            return newPopup;
        }
    }
}
