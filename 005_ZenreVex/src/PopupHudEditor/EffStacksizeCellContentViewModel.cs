using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing the player's effective stacksize.
    /// </summary>
    public class EffStacksizeCellContentViewModel : SystemStatCellContentViewModel
    {
        public EffStacksizeCellContentViewModel(EffStacksizeCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, undoRedoManager, parent, setModel)
        {
        }

        public override string Name => "Effective stacksize";
    }
}
