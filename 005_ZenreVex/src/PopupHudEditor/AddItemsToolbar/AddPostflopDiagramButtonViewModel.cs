using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Toolbar button of the editor that puts the last used postflop diagram into a table: a click
    /// puts it into the focused cell, a drag into the cell it is dropped on.
    /// </summary>
    public class AddPostflopDiagramButtonViewModel : ObservableObject, IMultipleDragSource
    {
        private readonly EditorViewModel editor;

        public AddPostflopDiagramButtonViewModel(EditorViewModel editor)
        {
            this.editor = editor;
            AddCommand = new RelayCommand(() => FocusedTable.AddPostflopDiagramCommand.Execute(null),
                () => FocusedTable?.AddPostflopDiagramCommand.CanExecute(null) == true);
        }

        public ICommand AddCommand { get; }

        private StatsTableViewModel FocusedTable => editor.SelectedPopup?.SelectedStatPage?.FocusedStatsTable;

        public List<object> GetDragDatas()
        {
            return new List<object> { ConfigPopupHudEditor.I.LastPostflopDiagramInfo.CloneByProto() };
        }
    }
}
