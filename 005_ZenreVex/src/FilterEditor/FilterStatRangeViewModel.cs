/*
 * Editable wrapper around a FilterStatRange: SetModel copies the range, the minimum count and the
 * filter reference into bindable properties, and GetModel writes them back into a given model.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class FilterStatRangeViewModel : ViewModelBase<FilterStatRange>
    {
        private RangeViewModel m_DRange;
        private int m_IMinOpportuniesCount;
        private SelectableMultiEntityViewModel<Filter> m_DFilter;

        public FilterStatRangeViewModel( FilterStatRange model, bool setModel = true, object parent = null ) : base( model, setModel, parent ) { }

        public override void SetModel( FilterStatRange model )
        {
            // The range view model also receives the range of a freshly constructed
            // FilterStatRange, and right infinity is switched off.
            Range = new RangeViewModel( model.Range, new FilterStatRange().Range, null, null ) { IsRightInfinityPossible = false };

            MinOpportuniesCount = model.MinOpportuniesCount;
            // The stored FilterId is resolved to a Filter entity through GetEntity before it is
            // wrapped for selection.
            Filter = new SelectableMultiEntityViewModel<Filter>( model.FilterId.GetEntity<Filter>() );
        }

        public override FilterStatRange GetModel( FilterStatRange model )
        {
            // The passed model is changed in place and the same instance is returned.
            model.Range = Range.GetModel();
            model.MinOpportuniesCount = MinOpportuniesCount;
            // With no filter selected, the id becomes 0.
            model.FilterId = Filter.GetModel()?.Id ?? 0;

            return model;
        }

        public RangeViewModel Range { get => m_DRange; set { m_DRange = value; RaisePropertyChanged( nameof( Range ) ); } }

        public int MinOpportuniesCount { get => m_IMinOpportuniesCount; set { m_IMinOpportuniesCount = value; RaisePropertyChanged( nameof( MinOpportuniesCount ) ); } }

        public SelectableMultiEntityViewModel<Filter> Filter { get => m_DFilter; set { m_DFilter = value; RaisePropertyChanged( nameof( Filter ) ); } }
    }
}
