/*
 * Stat page item holding a preflop diagram. It keeps the diagram's size step in line with the
 * item's width as the item is resized.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramPageItemViewModel : StatPageItemViewModel
    {
        private readonly PreflopDiagramViewModel _popupComponent;
        private readonly Common.UndoRedo.Zenmenia.UndoRedoManager _undoRedoManager;

        public PreflopDiagramPageItemViewModel(Model.StatPageItem model, PreflopDiagramViewModel content, Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager, object parent)
            : base(model, content, undoRedoManager, parent)
        {
            _popupComponent = content;
            _undoRedoManager = undoRedoManager;
        }

        public override void Shift(DeltaSize delta)
        {
            base.Shift(delta);

            // After the base shift updates Bounds, the width is snapped to the nearest allowed
            // size. SetSize runs only when that size's id differs, so shifts within one step leave
            // the diagram unchanged.
            var diagramSize = PreflopDiagramAllowedSizes.GetNearestSize(Bounds.Width);
            if (diagramSize.Id != _popupComponent.SizeId)
                _popupComponent.SetSize(diagramSize);
        }
    }
}
