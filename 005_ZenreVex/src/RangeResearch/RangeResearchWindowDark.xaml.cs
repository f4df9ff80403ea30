using ObteTia;
using System.Windows;
using System.Windows.Controls.Primitives;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    public partial class RangeResearchWindowDark : MaterialWindow
    {
        public RangeResearchWindowDark()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Drag handlers are wired from the grid splitter in the XAML.
        /// </summary>
        private void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
        }

        private void Thumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
        }

        /// <summary>
        /// A TreeView's selection can't be bound, so the item picked is handed to the tree, which
        /// opens the report in the editor.
        /// </summary>
        private void ReportsTreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is RangeResearchWindowViewModel vm)
            {
                vm.ReportsTree.SelectedItem = e.NewValue as ITreeItem;
            }
        }

        /// <summary>
        /// Opens the built report's statistics in a popup window.
        /// </summary>
        private void ShowResultButton_OnClick(object sender, RoutedEventArgs e)
        {
            var result = ((sender as FrameworkElement)?.DataContext as RangeReportViewModel)?.Result;
            result?.OpenPopupDetached(result.StatisticsViewContext);
        }
    }
}
