/*
 * Maintains the selected filter groups as a list of view models. Callers add several view models
 * at once through AddItemsCommand, which skips any already present. The list also follows filter
 * group entities changed elsewhere: saved and deleted events arrive through EventAggregator and
 * are matched to entries by model Id. Those subscriptions are made in the constructor, so an
 * instance tracks changes from construction on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
namespace ZenreVex.FilterEditor
{
    public class SelectedFilterGroupsViewModel : ListViewModel<FilterGroup, FilterGroupViewModel>
    {
        private readonly UndoRedoManager _undoRedoManager;
        public RelayCommand<IList> AddItemsCommand { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectedFilterGroupsViewModel(List<FilterGroup> model, UndoRedoManager undoRedoManager = null, Func<FilterGroup, FilterGroupViewModel> createViewModelContructor = null) : base(
            model, undoRedoManager, createViewModelContructor)
        {
            _undoRedoManager = undoRedoManager;

            // The command is enabled only when the list holds at least one view model not already
            // in Items.
            AddItemsCommand = new RelayCommand<IList>(this.AddItems, this.CanAddItems);

            EventAggregator.GetEvent<MultiEntitySaved<FilterGroup>>().Subscribe(this.FilterGroup_EntitySaved);
            EventAggregator.GetEvent<MultiEntityDeleted<FilterGroup>>().Subscribe(this.FilterGroup_EntityDeleted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddItems(IList filterGroupViewModels)
        {
            // The transaction is opened before the loop and disposed after it, so every AddItem
            // call in the batch falls inside it.
            using (new UndoTransaction(_undoRedoManager, ""))
            {
                // Each element is cast to FilterGroupViewModel; an element of another type throws
                // InvalidCastException.
                foreach (FilterGroupViewModel item in filterGroupViewModels)
                {
                    // Passing [A, B] while A is already listed adds only B.
                    if (Items.Contains(item))
                        continue;
                    AddItem(item);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanAddItems(IList filterGroupViewModels)
        {
            // A null list disables the command.
            if (filterGroupViewModels != null)
            {
                bool any = false;
                foreach (FilterGroupViewModel filterGroupVM in filterGroupViewModels)
                {
                    if (Items.Contains(filterGroupVM))
                        continue;
                    any = true;
                    break;
                }
                return any;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FilterGroup_EntitySaved(FilterGroup model)
        {
            // Matching is by Id rather than by reference, since the saved model may be a different
            // instance; only the first match is updated.
            FilterGroupViewModel vm = Items.FirstOrDefault(y => y.Model.Id == model.Id);
            if (vm == null) return;
            vm.SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FilterGroup_EntityDeleted(FilterGroup model)
        {
            // Unlike the save handler, this removes every entry with the Id.
            List<FilterGroupViewModel> toRemove = Items.ToList().Where(y => y.Model.Id == model.Id).ToList();
            toRemove.ForEach(RemoveItem);
        }

    }
}
