using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The editable list of starting-hand groups of the preflop diagram settings.
    /// </summary>
    public class PreflopRangeGroupsListViewModel : ListViewModel<PreflopRangeGroup, PreflopRangeGroupViewModel>
    {
        public PreflopRangeGroupsListViewModel(List<PreflopRangeGroup> model, UndoRedoManager undoRedoManager = null)
            : base(model, undoRedoManager)
        {
        }
    }
}
