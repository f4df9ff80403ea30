using Common;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a stored entity: its name and description, plus the search state used by
    /// entity lists. IsSettingModel is true while SetModel copies the model in, so derived view
    /// models can tell loading from editing.
    /// </summary>
    public class MultiEntityViewModel<T> : ViewModelBase<T>, ISearchableItem where T : MultiEntity
    {
        private string name;
        private string description;
        private bool hitsSearchCriteria = true;

        public MultiEntityViewModel()
        {
        }

        public MultiEntityViewModel(T model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public bool IsSettingModel { get; set; }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public string SearchText => Name;

        public bool HitsSearchCriteria
        {
            get => hitsSearchCriteria;
            set
            {
                hitsSearchCriteria = value;
                RaisePropertyChanged(nameof(HitsSearchCriteria));
            }
        }

        public override void SetModel(T model)
        {
            IsSettingModel = true;
            Model = model;
            Name = model.Name;
            Description = model.Description;
            IsSettingModel = false;
        }

        public override T GetModel(T model)
        {
            model.Name = Name;
            model.Description = Description;
            return model;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
