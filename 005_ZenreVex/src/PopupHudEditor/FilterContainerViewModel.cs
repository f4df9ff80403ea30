/*
 * Base view model for editor items that refer to a filter by id. SetModel resolves the model's
 * FilterId into a Filter object through GetFilter. GetModel writes the current filter's id back.
 * Dropping a Filter onto the item through Receive swaps the reference. A MultiEntitySaved<Filter>
 * subscription replaces the held Filter whenever a filter with the same id is saved, so the item
 * shows the saved instance.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class FilterContainerViewModel<T> : ViewModelBase<T>, IDropReceiver<Filter>, IFilterContainer where T:IFilterContainer
    {
        private readonly UndoRedoManager _undoRedoManager;
        private Filter _filter;

        protected FilterContainerViewModel(T model, UndoRedoManager undoRedoManager, object parent)
            : base(model, true, parent)
        {
            _undoRedoManager = undoRedoManager;
            EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(OnMultiEntityChanged);
        }

        public Filter Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }

        public int FilterId
        {
            // With no filter set this returns 0, the same value GetModel writes into the model.
            get { return Filter?.Id ?? 0; }
            set
            {
                // Resolving the id sets Filter first, so Filter's notification fires before
                // FilterId's.
                Filter = value.GetFilter();
                RaisePropertyChanged(nameof(FilterId));
            }
        }

        public override void SetModel(T model)
        {
            FilterId = model.FilterId;
        }

        public override T GetModel(T model)
        {
            var id = Filter?.Id ?? 0;
            model.FilterId = id;
            return model;
        }

        public bool OnDragOver(Filter obj)
        {
            // Every dragged filter is reported as acceptable.
            return true;
        }

        public void Receive(Filter filter)
        {
            FilterId = filter.Id;
        }

        private void OnMultiEntityChanged(Filter filter)
        {
            // Matching is by id only, so the saved instance replaces the current reference.
            if (filter.Id == FilterId)
                Filter = filter;
        }
    }
}
