using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Holds an entity made for one place only (not stored with the others of its kind). Setting
    /// another entity, or none, raises SelectedEntityChanged.
    /// </summary>
    public abstract class CustomEntityDialogViewModel<T> : ObservableObject where T : class
    {
        private T _entity;

        protected CustomEntityDialogViewModel(T entity)
        {
            _entity = entity;
        }

        public event Action<T> SelectedEntityChanged;

        public T Entity
        {
            get => _entity;
            set
            {
                if (ReferenceEquals(_entity, value))
                    return;

                _entity = value;
                RaisePropertyChanged(nameof(Entity));
                SelectedEntityChanged?.Invoke(value);
            }
        }

        public ICommand RemoveCommand => new RelayCommand(() => Entity = null, () => Entity != null);
    }
}
