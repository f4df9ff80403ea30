using System.Windows.Input;
using ObteTia;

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
    }
}
