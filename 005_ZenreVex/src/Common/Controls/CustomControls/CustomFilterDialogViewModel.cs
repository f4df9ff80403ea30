using System;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Holds a filter made for one place only (not stored among the filters), such as a range
    /// report's own stat. EntityName is how the dialog names the entity ("Stat"). Setting another
    /// filter, or none, raises SelectedEntityChanged.
    /// </summary>
    public class CustomFilterDialogViewModel : ObservableObject
    {
        private Filter _entity;
        private string _entityName;

        public CustomFilterDialogViewModel(Filter entity)
        {
            _entity = entity;
        }

        public event Action<Filter> SelectedEntityChanged;

        public string EntityName
        {
            get => _entityName;
            set
            {
                _entityName = value;
                RaisePropertyChanged(nameof(EntityName));
            }
        }

        public Filter Entity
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
    }
}
