using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that adds a hands container to the selected page.
    /// </summary>
    public class AddHandsContainerButtonViewModel : AddPageItemButtonViewModel
    {
        public AddHandsContainerButtonViewModel(EditorViewModel editor)
            : base(editor, page => page.AddHandsContainerInCenterCommand)
        {
        }

        protected override object CreateDragItem(StatPageViewModel page)
        {
            return new StatPageItemViewModel(new StatPageItem { Bounds = new Rect(0, 0, 600, 600) }, new HandsContainerViewModel(new HandsContainer(), page.UndoRedoManager, null), page.UndoRedoManager, page);
        }
    }
}
