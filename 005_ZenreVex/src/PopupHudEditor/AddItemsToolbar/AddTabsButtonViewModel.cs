using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that adds a popup with tabs to the selected page: a click puts it in the
    /// middle of the visible area, a drag puts it where it is dropped.
    /// </summary>
    public class AddTabsButtonViewModel : ObservableObject, IMultipleDragSource
    {
        private readonly EditorViewModel editor;

        public AddTabsButtonViewModel(EditorViewModel editor)
        {
            this.editor = editor;
            AddCommand = new RelayCommand(() => SelectedPage.AddTabsInCenterCommand.Execute(null), () => SelectedPage != null);
        }

        public ICommand AddCommand { get; }

        private StatPageViewModel SelectedPage => editor.SelectedPopup?.SelectedStatPage;

        /// <summary>
        /// A new item for the page the drag starts from.
        /// </summary>
        public List<object> GetDragDatas()
        {
            var page = SelectedPage;
            if (page == null)
                return null;

            return new List<object>
            {
                new StatPageItemViewModel(new StatPageItem { Bounds = new Rect(0, 0, 800, 600) }, page.CreateTabs(), page.UndoRedoManager, page)
            };
        }
    }
}
