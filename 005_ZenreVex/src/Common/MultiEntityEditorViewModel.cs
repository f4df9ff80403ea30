/*
 * Drives an editor for one MultiEntity type: a tree of entities plus a pool of view models made by
 * the passed-in constructor function. Tree selection feeds EntitiesPool.SelectModel, so Save,
 * Clone and Ok all act on the pool's SelectedItem. Clone goes through the Factory from Workflow
 * and then selects the copy in both pool and tree. In dialog mode Ok stores the selected model in
 * DialogResult and raises DialogSuccess for the code that shows the dialog.
 */
using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// T is the entity type and TViewModel is the per-entity view model the pool builds for it.
    /// </summary>
    public class MultiEntityEditorViewModel<T, TViewModel> : ObservableObject, IDialogViewModel<T>
        where T : MultiEntity
        where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> viewModelContructor;
        /// <summary>
        /// The title is read by reflection from a static property on Properties.Common named after
        /// T plus "sEditor"; for a T named Badge that is "BadgesEditor". If no such property
        /// exists, GetProperty returns null and this getter throws.
        /// </summary>
        public string EditorsTitle => (string)typeof(Properties.Common).GetProperty(typeof(T).Name + "sEditor").GetValue(null);

        /// <summary>
        /// The editor opens with the entity's tree item and view model selected; picking another
        /// entity in the tree shows its view model.
        /// </summary>
        public MultiEntityEditorViewModel(T entity, Func<T, TViewModel> viewModelContructor)
        {
            this.viewModelContructor = viewModelContructor;

            NavigationMenu = new NavigationMenuViewModel(EditorsTitle);
            EntitiesPool = new ViewModelsPool<T, TViewModel>(viewModelContructor);
            EntitiesTree = new MultiEntityRootFolder<T>(EditorsTitle, new UndoRedoManager());
            // From here on, any selection in the tree also selects the matching view model in the
            // pool.
            EntitiesTree.SelectedEntityChanged += EntitiesPool.SelectModel;

            // With no entity passed, nothing is selected, so Save and Clone start disabled.
            if (entity == null)
                return;

            // The tree item is selected only if the tree returns one for the entity, but the
            // pool's SelectModel call below runs either way.
            var treeItem = EntitiesTree.GetTreeItem(entity);
            if (treeItem != null)
                EntitiesTree.Select(treeItem);

            EntitiesPool.SelectModel(entity);
        }

        private bool isInDialogMode;
        public bool IsInDialogMode
        {
            get => isInDialogMode;
            set
            {
                isInDialogMode = value;
                RaisePropertyChanged(nameof(IsInDialogMode));
            }
        }

        private MultiEntityRootFolder<T> entitiesTree;
        public MultiEntityRootFolder<T> EntitiesTree
        {
            get => entitiesTree;
            set
            {
                entitiesTree = value;
                RaisePropertyChanged(nameof(EntitiesTree));
            }
        }

        private ViewModelsPool<T, TViewModel> entitiesPool;
        public ViewModelsPool<T, TViewModel> EntitiesPool
        {
            get => entitiesPool;
            set
            {
                entitiesPool = value;
                RaisePropertyChanged(nameof(EntitiesPool));
            }
        }

        private NavigationMenuViewModel navigationMenu;
        public NavigationMenuViewModel NavigationMenu
        {
            get => navigationMenu;
            set
            {
                navigationMenu = value;
                RaisePropertyChanged(nameof(NavigationMenu));
            }
        }

        /// <summary>
        /// Each read returns a new command; its can-execute check calls SaveCanExecute.
        /// </summary>
        public ICommand SaveCommand => new RelayCommand(SaveExecute, SaveCanExecute);

        public ICommand CloneCommand => new RelayCommand(CloneExecute, CloneCanExecute);

        private void SaveExecute()
        {
            EntitiesPool.SelectedItem.GetModel().SaveEntity();
        }

        public virtual bool SaveCanExecute()
        {
            return EntitiesPool.SelectedItem != null;
        }

        public ICommand OkCommand => new RelayCommand(OkExecute, OnOkCanExecute);

        public virtual bool OnOkCanExecute()
        {
            // Ok is enabled only when IsInDialogMode is true.
            if (IsInDialogMode == false)
                return false;
            return true;
        }

        public void OkExecute()
        {
            // DialogResult becomes null when nothing is selected in the pool.
            DialogResult = EntitiesPool.SelectedItem?.GetModel();
            DialogSuccess?.Invoke();
        }

        private void CloneExecute()
        {
            // Returns without cloning when nothing is selected or the selected model is not a T.
            if (!(EntitiesPool.SelectedItem?.GetModel() is T selection))
                return;

            T clone = Workflow.Get<Factory<T>>().CloneObject(selection);

            EntitiesPool.SelectModel(clone);
            var cloneTreeItem = EntitiesTree.GetTreeItem(clone);
            // The clone's tree item gets IsSelected, and it is also stored as the tree's
            // SelectedItem.
            cloneTreeItem.IsSelected = true;
            entitiesTree.SelectedItem = cloneTreeItem;
        }

        private bool CloneCanExecute()
        {
            return EntitiesPool.SelectedItem != null;
        }

        public event Action DialogSuccess;

        public event Action DialogCanceled;

        public T DialogResult { get; set; }
    }
}
