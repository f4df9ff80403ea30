/*
 * Applies the filter-by-id behaviour of FilterContainerViewModel to a HandsContainer model without
 * adding members of its own.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class HandsContainerViewModel : FilterContainerViewModel<HandsContainer>
    {
        public HandsContainerViewModel(HandsContainer model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }
    }
}
