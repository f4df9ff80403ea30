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
    }
}
