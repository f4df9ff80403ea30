using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that adds a notes container to the selected page.
    /// </summary>
    public class AddNotesContainerButtonViewModel : AddPageItemButtonViewModel
    {
        public AddNotesContainerButtonViewModel(EditorViewModel editor)
            : base(editor, page => page.AddNotesContainerInCenterCommand)
        {
        }

        protected override object CreateDragItem(StatPageViewModel page)
        {
            return new StatPageItemViewModel(new StatPageItem { Bounds = new Rect(0, 0, 400, 300) }, new NotesContainerViewModel(new NotesContainer(), null), page.UndoRedoManager, page);
        }
    }
}
