
/*
 * Wraps an entity with an observable selection flag. The optional observer is notified and
 * IsSelected change notification is raised only when the flag actually changes.
 */
namespace ZenreVex.Common {

    public class SelectableEntityViewModel<T> : global::Common.ObservableObject {
        private readonly ISelectableEntityViewModelObserver<T> _observer;
        
        
        private bool _isSelected;

        public T Entity { get; set; }

        public SelectableEntityViewModel(T entity, bool isSelected, ISelectableEntityViewModelObserver<T> observer) {
            // IsSelected is set before _observer is assigned, so the initial selection never
            // reaches the observer.
            IsSelected = isSelected;
            Entity = entity;
            _observer = observer;
        }

        /// <summary>
        /// Points if the control is selected
        /// </summary>
        public bool IsSelected {
            get { return _isSelected; }
            set {
                

                if (_isSelected == value) {
                    return;
                }

                _isSelected = value;
                // The observer hears of the change before PropertyChanged is raised.
                if (_observer != null) {
                    _observer.OnSelectedChanged(this);
                }

                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
