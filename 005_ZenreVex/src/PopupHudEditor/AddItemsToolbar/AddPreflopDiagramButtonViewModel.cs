using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that adds a preflop diagram to the selected page.
    /// </summary>
    public class AddPreflopDiagramButtonViewModel : AddPageItemButtonViewModel
    {
        public AddPreflopDiagramButtonViewModel(EditorViewModel editor)
            : base(editor, page => page.AddPreflopDiagramInCenterCommand)
        {
        }

        protected override object CreateDragItem(StatPageViewModel page)
        {
            return new PreflopDiagramPageItemViewModel(new StatPageItem { Bounds = new Rect(0, 0, double.NaN, double.NaN) }, new PreflopDiagramViewModel(new PreflopDiagramOptions { SizeId = Config.ConfigPreflopDiagram.I.LastCreatedDiagramSizeId }, page.UndoRedoManager, null), page.UndoRedoManager, page);
        }
    }
}
