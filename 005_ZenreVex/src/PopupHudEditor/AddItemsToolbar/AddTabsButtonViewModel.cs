using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that adds a popup with tabs to the selected page.
    /// </summary>
    public class AddTabsButtonViewModel : AddPageItemButtonViewModel
    {
        public AddTabsButtonViewModel(EditorViewModel editor)
            : base(editor, page => page.AddTabsInCenterCommand)
        {
        }

        protected override object CreateDragItem(StatPageViewModel page)
        {
            return new StatPageItemViewModel(new StatPageItem { Bounds = new Rect(0, 0, 800, 600) }, page.CreateTabs(), page.UndoRedoManager, page);
        }
    }
}
