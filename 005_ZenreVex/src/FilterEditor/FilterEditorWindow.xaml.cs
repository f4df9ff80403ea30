using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ObteTia;
using ZenreVex.Common;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Window of the filter editor; its DataContext is a FilterEditorViewModel. Ctrl+Z and Ctrl+Y
    /// undo and redo on the filter shown.
    /// </summary>
    public partial class FilterEditorWindow : MaterialWindow
    {
        public FilterEditorWindow()
        {
            InitializeComponent();
            PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.Control || !(DataContext is FilterEditorViewModel viewModel))
                return;

            var command = e.Key == Key.Z ? viewModel.UndoCommand : e.Key == Key.Y ? viewModel.RedoCommand : null;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The item picked in the tree becomes the tree's selected item, which shows its filter.
        /// </summary>
        private void EntitiesTreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is FilterEditorViewModel viewModel)
                viewModel.EntitiesTree.SelectedItem = e.NewValue as ITreeItem;
        }

        /// <summary>
        /// Deletes the items selected in the tree (a folder with what it holds) once the user
        /// confirms: their files are deleted and it can't be undone.
        /// </summary>
        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is FilterEditorViewModel viewModel) || !viewModel.EntitiesTree.GetAllSelectedChildren().Any())
                return;

            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog("Delete the selected filters and folders?", true) == MessageBoxResult.Yes)
                viewModel.EntitiesTree.DeleteSelectionExecute();
        }
    }
}
