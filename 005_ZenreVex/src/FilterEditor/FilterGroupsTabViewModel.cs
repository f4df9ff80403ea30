using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Groups tab of the filter editor: the hand groups of the filter's postflop diagram and its
    /// board groups. Empty lists mean the groups of the settings are used.
    /// </summary>
    public class FilterGroupsTabViewModel : FilterTabViewModel<FilterGroupsTabViewModel>, IUndoRedoScope
    {
        private SelectedFilterGroupsViewModel _groups;
        private SelectedFilterGroupsViewModel _boardGroups;
        private AvailableFilterGroupsViewModel _availableGroups;

        public FilterGroupsTabViewModel(Filter model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        /// <summary>
        /// Every stored group, to add from; read when the tab is shown.
        /// </summary>
        public AvailableFilterGroupsViewModel AvailableGroups => _availableGroups ?? (_availableGroups = new AvailableFilterGroupsViewModel());

        public SelectedFilterGroupsViewModel Groups
        {
            get { return _groups; }
            set
            {
                _groups = value;
                RaisePropertyChanged(nameof(Groups));
            }
        }

        public SelectedFilterGroupsViewModel BoardGroups
        {
            get { return _boardGroups; }
            set
            {
                _boardGroups = value;
                RaisePropertyChanged(nameof(BoardGroups));
            }
        }

        /// <summary>
        /// Ids of groups that no longer exist are dropped.
        /// </summary>
        public override void SetModel(Filter model)
        {
            Groups = new SelectedFilterGroupsViewModel(model.GroupsIds.GetEntities<FilterGroup>().NotNull().ToList(), UndoRedoManager, x => new FilterGroupViewModel(x));
            BoardGroups = new SelectedFilterGroupsViewModel(model.BoardGroupsIds.GetEntities<FilterGroup>().NotNull().ToList(), UndoRedoManager, x => new FilterGroupViewModel(x));
        }

        public override Filter GetModel(Filter model)
        {
            model.GroupsIds = Groups.GetModel().Select(x => x.Id).ToList();
            model.BoardGroupsIds = BoardGroups.GetModel().Select(x => x.Id).ToList();
            return model;
        }
    }
}
