/*
 * Backs the range research window with a navigation menu, a reports tree and a pool of report view
 * models. The constructor wires the tree's selection change to the pool. Selecting a report in the
 * tree therefore makes the pool select it and build its RangeReportViewModel through the given
 * factory. The property setters raise change notifications so bindings follow replacements. The
 * private handlers keep the pool's selection in step with the tree and switch the selected
 * report's name into edit mode.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchWindowViewModel : ObservableObject 
    {
        private MultiEntityRootFolder<RangeReport> reportsTree;
        private NavigationMenuViewModel navigationMenu;
        private ViewModelsPool<RangeReport, RangeReportViewModel> entitiesPool;
        
        /// <summary>
        /// The reports tree and the editor of the report selected in it.
        /// </summary>
        public RangeResearchWindowViewModel()
        {
            // The same title labels both the navigation menu and the tree's root folder.
            const string title = "Range research";

            NavigationMenu = new NavigationMenuViewModel(title);
            EntitiesPool = new ViewModelsPool<RangeReport, RangeReportViewModel>(x => new RangeReportViewModel(x));
            // The tree gets its own new UndoRedoManager.
            ReportsTree = new MultiEntityRootFolder<RangeReport>(title, new UndoRedoManager());
            // Both objects must exist before this subscription. It is made only here, so assigning
            // a new ReportsTree or EntitiesPool later leaves the new instance unlinked.
            ReportsTree.SelectedEntityChanged += EntitiesPool.SelectModel;
        }

        public MultiEntityRootFolder<RangeReport> ReportsTree
        {
            get => reportsTree;
            set
            {
                reportsTree = value;
                RaisePropertyChanged(nameof(ReportsTree));
            }
        }

        public NavigationMenuViewModel NavigationMenu
        {
            get => navigationMenu;
            set
            {
                navigationMenu = value;
                RaisePropertyChanged(nameof(NavigationMenu));
            }
        }

        public ViewModelsPool<RangeReport, RangeReportViewModel> EntitiesPool
        {
            get => entitiesPool;
            set
            {
                entitiesPool = value;
                RaisePropertyChanged(nameof(EntitiesPool));
            }
        }

        private void ReportsTree_OnAddEntityRequested(RangeReport parentEntity)
        {
            if (parentEntity == null)
            {
                return;
            }

            var selectedItem = EntitiesPool.SelectedItem;

            // The comparison is by reference, so a report that is already selected is not selected
            // again.
            var selectedModel = selectedItem != null ? selectedItem.Model : null;

            if (selectedModel != parentEntity)
            {
                EntitiesPool.SelectModel(parentEntity);
            }
        }

        private void ReportsTree_OnTitleMouseDoubleClick(MultiEntityTreeItem<RangeReport> treeItem)
        {
            // Acts on the pool's current selection, not on the tree item passed in. A selected
            // item must exist.
            EntitiesPool.SelectedItem.IsNameInEditMode = true;
        }

        private void NavigationMenu_OnEditPressed(MultiEntityTreeItem<RangeReport> treeItem)
        {
            // Same effect as a title double-click: renames the report currently selected in the
            // pool.
            EntitiesPool.SelectedItem.IsNameInEditMode = true;
        }
    }
}
