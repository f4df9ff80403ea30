using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that adds an item to the selected page: a click puts it in the
    /// middle of the visible area, a drag puts it where it is dropped.
    /// </summary>
    public abstract class AddPageItemButtonViewModel : ObservableObject, IMultipleDragSource
    {
        private readonly EditorViewModel editor;

        protected AddPageItemButtonViewModel(EditorViewModel editor, Func<StatPageViewModel, RelayCommand> addInCenterCommand)
        {
            this.editor = editor;
            AddCommand = new RelayCommand(() => addInCenterCommand(SelectedPage).Execute(null), () => SelectedPage != null);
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

            return new List<object> { CreateDragItem(page) };
        }

        /// <summary>
        /// The new item to drag onto <paramref name="page"/>.
        /// </summary>
        protected abstract object CreateDragItem(StatPageViewModel page);
    }
}
