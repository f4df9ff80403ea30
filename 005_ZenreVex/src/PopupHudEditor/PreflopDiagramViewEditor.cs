/*
 * WPF Grid that draws a preflop diagram at the allowed size selected by SizeId. Changing SizeId
 * rebuilds the content through ReloadData. ReloadData clears the children, sets the background and
 * a square width and height from the size's edge, adds a rectangle filled with the foreground
 * brush when one exists, and applies adorners. Initialization marks the control as a drop target.
 */
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramViewEditor : Grid
    {
        /// <summary>
        /// The default is 6. The change callback does not fire for the default value, so ReloadData
        /// runs only once SizeId is set to a different value.
        /// </summary>
        public static readonly DependencyProperty SizeIdProperty = DependencyProperty.Register(
            "SizeId", typeof(int), typeof(PreflopDiagramViewEditor), new PropertyMetadata(6, OnSizeIdChanged));

        public int SizeId
        {
            get { return (int)GetValue(SizeIdProperty); }
            set { SetValue(SizeIdProperty, value); }
        }

        public void ReloadData()
        {
            // Clearing first keeps repeated reloads from stacking rectangles and adorners.
            Children.Clear();

            var diagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(SizeId);

            Background = PreflopDiagramBrushProvider.GetBackgroundBrush(SizeId);
            Width = diagramSize.Edge;
            Height = diagramSize.Edge;

            BitmapCacheBrush cellBrush = PreflopDiagramBrushProvider.GetForegroundBrush(SizeId);
            if (cellBrush != null)
                this.Add(new Rectangle { Fill = cellBrush }, 0, 0, 0, 14, 14);
            PreflopDiagramHelper.SetAdorners(this, diagramSize);
        }

        private static void OnSizeIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as PreflopDiagramViewEditor;
            s.ReloadData();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            DragDropController.SetIsDropTarget(this, true);
        }
    }
}
