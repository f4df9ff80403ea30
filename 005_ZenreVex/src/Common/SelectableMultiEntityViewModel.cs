/*
 * Wraps a MultiEntity in a MultiEntityViewModel that the user can replace through a search dialog.
 * SetModel builds the wrapper from the model handed to the base class, and GetModel unwraps it
 * again, giving null while nothing is wrapped. ChangeCommand runs Change, which swaps in the
 * picked entity and then raises SelectionEntityChanged with it. GetId turns the current model into
 * its Id, or 0 when none is set.
 */
using System;
using System.Windows.Input;

using Common;

namespace ZenreVex.Common
{
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity, new()
    {
        private MultiEntityViewModel<T> _entity;

        /// <summary>
        /// Starts with an empty handler, so Change can raise it without a null check.
        /// </summary>
        public event Action<T> SelectionEntityChanged = entity => { };

        public SelectableMultiEntityViewModel(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            ChangeCommand = new RelayCommand(Change);
        }

        public override void SetModel(T model)
        {
            // A null model leaves the current Entity untouched rather than clearing it.
            if (model != null)
                Entity = new MultiEntityViewModel<T>(model);
        }

        public override T GetModel(T model)
        {
            if (Entity == null)
                return null;

            return Entity.GetModel();
        }

        public MultiEntityViewModel<T> Entity
        {
            get => _entity;
            set
            {
                _entity = value;
                RaisePropertyChanged("Entity");
            }
        }

        public ICommand ChangeCommand { get; set; }

        private void Change()
        {
            T entity = SearchMultiEntityDialogService.ShowSearchDialog<T>();

            // A cancelled or empty search keeps the previous Entity and raises no event.
            if (entity == null)
                return;

            Entity = new MultiEntityViewModel<T>(entity);
            SelectionEntityChanged(entity);
        }

        public int GetId()
        {
            var model = (MultiEntity)GetModel();

            if (model == null)
                return 0;

            return model.Id;
        }
    }
}
