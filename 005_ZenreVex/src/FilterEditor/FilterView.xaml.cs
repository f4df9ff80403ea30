/*
 * Code-behind for the filter editor view. It lets the user resize the action-details side panel by
 * dragging a thumb, keeping the panel between its default width and a growing maximum, and stores
 * the final width in the editor config when the drag ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for FilterView.xaml
    /// </summary>
    public partial class FilterView : UserControl
    {
        public double SidePanelsDefaultWidth = 450;

        public FilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dragging right (positive HorizontalChange) narrows the panel. Example: MaxWidth 600,
        /// Width 500, change -50 gives MaxWidth 650 and Width 550. Change +200 gives MaxWidth 450
        /// and Width 450, because both are floored at SidePanelsDefaultWidth.
        /// </summary>
        private void Thumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            ActionDetailsView.MaxWidth = Math.Max(SidePanelsDefaultWidth, ActionDetailsView.MaxWidth - e.HorizontalChange);
            // A NaN Width means the panel is auto-sized, so only an explicit width is adjusted.
            if (!double.IsNaN(ActionDetailsView.Width))
            {
                ActionDetailsView.Width = Math.Max(SidePanelsDefaultWidth, Math.Min(ActionDetailsView.MaxWidth, ActionDetailsView.Width - e.HorizontalChange));
            }
        }

        /// <summary>
        /// Persists the width reached by the drag so that later sessions reopen the panel at that
        /// size.
        /// </summary>
        private void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            ConfigFilterEditorWindow.I.ActionDetailsPanelWidth = ActionDetailsView.Width;
            ConfigFilterEditorWindow.I.Save();
        }
    }
}
