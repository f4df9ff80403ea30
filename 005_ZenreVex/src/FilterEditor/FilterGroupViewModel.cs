using Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// A filter group in a list of groups (a street's groups of the postflop diagram, the board
    /// groups). The group itself is edited elsewhere, so the view model only holds it: two view
    /// models stand for the same group when their models have the same Id.
    /// </summary>
    public class FilterGroupViewModel : ViewModelBase<FilterGroup>
    {
        public FilterGroupViewModel(FilterGroup model) : base(model)
        {
        }

        public FilterGroupViewModel(FilterGroup model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public override void SetModel(FilterGroup model)
        {
            Model = model;
            RaisePropertyChanged(nameof(Model));
        }

        public override FilterGroup GetModel(FilterGroup model)
        {
            return model;
        }

        public override bool Equals(object obj)
        {
            return obj is FilterGroupViewModel other && other.Model?.Id == Model?.Id;
        }

        public override int GetHashCode()
        {
            return Model?.Id.GetHashCode() ?? 0;
        }
    }
}
