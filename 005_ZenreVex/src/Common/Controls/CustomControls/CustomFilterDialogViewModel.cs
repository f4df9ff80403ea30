using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// Holds a filter made for one place only (not stored among the filters), such as a range
    /// report's own stat. EntityName is how the dialog names the entity ("Stat"). Setting another
    /// filter, or none, raises SelectedEntityChanged.
    /// </summary>
    public class CustomFilterDialogViewModel : CustomEntityDialogViewModel<Filter>
    {
        private string _entityName;

        public CustomFilterDialogViewModel(Filter entity)
            : base(entity)
        {
        }

        public string EntityName
        {
            get => _entityName;
            set
            {
                _entityName = value;
                RaisePropertyChanged(nameof(EntityName));
            }
        }

        public ICommand EditCommand => new RelayCommand(Edit);

        /// <summary>
        /// Opens the filter editor in dialog mode (as the mass clone dialog does) on a copy of the
        /// filter, or on a new one; the filter chosen there becomes the entity, and closing the
        /// editor without one keeps the current filter.
        /// </summary>
        private void Edit()
        {
            var filter = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(Entity.CloneByProto() ?? new Filter());

            if (filter != null)
                Entity = filter;
        }
    }
}
