/*
 * Edits which filter groups apply to flop, turn and river boards. SetModel turns each street's
 * stored list into FilterGroup entities and wraps them in a SelectedFilterGroupsViewModel.
 * GetModel reduces each list back to group Ids and writes them onto the model it is given.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ConfigBoardGroupsViewModel : ConfigViewModelBase<ConfigBoardGroups>
    {
        public ConfigBoardGroupsViewModel(ConfigBoardGroups model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        private AvailableFilterGroupsViewModel availableGroups;

        private SelectedFilterGroupsViewModel flopGroups;
        
        private SelectedFilterGroupsViewModel turnGroups;
        
        private SelectedFilterGroupsViewModel riverGroups;

        public override void SetModel(ConfigBoardGroups model)
        {
            // Each street gets its own UndoRedoManager, so undo and redo in one list never affect
            // the other two. Entries that NotNull removes never reach the view model, so the next
            // GetModel leaves them out of the saved list.
            FlopGroups = new SelectedFilterGroupsViewModel(model.FlopGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
            TurnGroups = new SelectedFilterGroupsViewModel(model.TurnGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
            RiverGroups = new SelectedFilterGroupsViewModel(model.RiverGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
        }

        public override ConfigBoardGroups GetModel(ConfigBoardGroups model)
        {
            // Only Ids are stored, in the order GetModel returns the groups; for example, flop
            // groups with Ids 4 and 9 are saved as the list [4, 9].
            model.FlopGroups = FlopGroups.GetModel().Select(x => x.Id).ToList();
            model.TurnGroups = TurnGroups.GetModel().Select(x => x.Id).ToList();
            model.RiverGroups = RiverGroups.GetModel().Select(x => x.Id).ToList();
            return model;
        }

        public AvailableFilterGroupsViewModel AvailableGroups
        {
            get => availableGroups;
            set
            {
                availableGroups = value;
                RaisePropertyChanged(nameof(AvailableGroups));
            }
        }

        public SelectedFilterGroupsViewModel FlopGroups
        {
            get => flopGroups;
            set
            {
                flopGroups = value;
                RaisePropertyChanged(nameof(FlopGroups));
            }
        }
        
        public SelectedFilterGroupsViewModel TurnGroups
        {
            get => turnGroups;
            set
            {
                turnGroups = value;
                RaisePropertyChanged(nameof(TurnGroups));
            }
        }
        
        public SelectedFilterGroupsViewModel RiverGroups
        {
            get => riverGroups;
            set
            {
                riverGroups = value;
                RaisePropertyChanged(nameof(RiverGroups));
            }
        }

    }
}
