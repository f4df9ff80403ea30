using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing the value of a filter.
    /// </summary>
    public class FilterCellContentViewModel : StatCellContentViewModel<Filter>, IFilterContainer
    {
        public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }

        public int FilterId
        {
            get { return EntityId; }
            set { EntityId = value; }
        }
    }
}
