using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing the player's effective stacksize vs hero.
    /// </summary>
    public class EffStacksizeVsHeroCellContentViewModel : SystemStatCellContentViewModel
    {
        public EffStacksizeVsHeroCellContentViewModel(EffStacksizeVsHeroCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, undoRedoManager, parent, setModel)
        {
        }

        public override string Name => "Effective stacksize vs hero";
    }
}
