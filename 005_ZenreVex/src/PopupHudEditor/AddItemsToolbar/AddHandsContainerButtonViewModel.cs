using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that adds a hands container to the selected page: a click puts it in the
    /// middle of the visible area, a drag puts it where it is dropped.
    /// </summary>
    public class AddHandsContainerButtonViewModel : ObservableObject, IMultipleDragSource
    {
        private readonly EditorViewModel editor;

        public AddHandsContainerButtonViewModel(EditorViewModel editor)
        {
            this.editor = editor;
            AddCommand = new RelayCommand(() => SelectedPage.AddHandsContainerInCenterCommand.Execute(null), () => SelectedPage != null);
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
                new StatPageItemViewModel(new StatPageItem { Bounds = new Rect(0, 0, 600, 600) }, new HandsContainerViewModel(new HandsContainer(), page.UndoRedoManager, null), page.UndoRedoManager, page)
            };
        }
    }
}
