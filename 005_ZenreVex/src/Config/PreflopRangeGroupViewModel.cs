using Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// One named group of starting hands; the name is edited, the hands are kept as they are.
    /// </summary>
    public class PreflopRangeGroupViewModel : ViewModelBase<PreflopRangeGroup>
    {
        private string _name;

        public PreflopRangeGroupViewModel(PreflopRangeGroup model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public override void SetModel(PreflopRangeGroup model)
        {
            Name = model.Name;
        }

        public override PreflopRangeGroup GetModel(PreflopRangeGroup model)
        {
            model.Name = Name;
            return model;
        }
    }
}
