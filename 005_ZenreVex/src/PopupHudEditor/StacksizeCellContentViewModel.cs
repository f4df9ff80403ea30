using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing the player's stacksize.
    /// </summary>
    public class StacksizeCellContentViewModel : SystemStatCellContentViewModel
    {
        public StacksizeCellContentViewModel(StacksizeCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, undoRedoManager, parent, setModel)
        {
        }

        public override string Name => "Stacksize";
    }
}
