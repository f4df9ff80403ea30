using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Content of the editor window of badges and expression stats (MultiEntityEditorWindow&lt;T&gt;);
    /// its DataContext is a MultiEntityEditorViewModel.
    /// </summary>
    public partial class MultiEntityEditorView : UserControl
    {
        public MultiEntityEditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The item picked in the tree becomes the tree's selected item, which shows its entity.
        /// </summary>
        private void EntitiesTreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (((FrameworkElement)sender).DataContext is RootFolder tree)
                tree.SelectedItem = e.NewValue as ITreeItem;
        }
    }
}
