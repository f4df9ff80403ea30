/*
 * A WPF item control that lets the user drag it through Thumb children and reports each drag phase
 * to an observer view model. On drag start it applies a shadow effect, raises its visual parent's
 * z-index to 1 and passes its current size to the observer. Delta events go to the observer at
 * most once per 50 ms, and completion removes the effect and resets the z-index to 0. Hovering a
 * margin thumb swaps the thumbs' visibility with a selection border.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor {
    /// <summary>
    /// Interaction logic for StatPageItemView.xaml
    /// </summary>
    public partial class StatPageItemView : UserControl {
        public StatPageItemView() {
            InitializeComponent();
        }

        public static readonly DependencyProperty IsMouseOverThumbProperty = DependencyProperty.Register("IsMouseOverThumb",
            typeof (bool),
            typeof (StatPageItemView),
            new PropertyMetadata(false));

        public bool IsMouseOverThumb {
            get {
                return (bool) GetValue(IsMouseOverThumbProperty);
            }
            set {
                SetValue(IsMouseOverThumbProperty, value);
            }
        }

        /// <summary>
        /// Explicit observer; while it is null, dragObserver falls back to the DataContext.
        /// </summary>
        public static readonly DependencyProperty DragObserverProperty = DependencyProperty.Register("DragObserver",
            typeof (IDragObserverViewModel),
            typeof (StatPageItemView),
            new PropertyMetadata(null));

        public IDragObserverViewModel DragObserver {
            get {
                return (IDragObserverViewModel) GetValue(DragObserverProperty);
            }
            set {
                SetValue(DragObserverProperty, value);
            }
        }

        /// <summary>
        /// Clearing Effect here also removes the shadow, including one applied before the drag,
        /// since DragStartedHandler keeps any existing effect.
        /// </summary>
        private void DragCompletedHandler(object o, DragCompletedEventArgs e) {
            Effect = null;
            var parent = VisualTreeHelper.GetParent(this) as UIElement;
            if (parent != null) {
                Panel.SetZIndex(parent, 0);
            }
            dragObserver.OnDragCompleted();
        }

        /// <summary>
        /// The shadow resource is looked up starting from the thumb that raised the event, and it
        /// is applied only when no effect is set yet.
        /// </summary>
        private void DragStartedHandler(object o, DragStartedEventArgs r) {
            if (Effect == null) {
                Effect = (Effect) (o as Thumb).FindResource("DraggingShadow");
            }
            var parent = VisualTreeHelper.GetParent(this) as UIElement;
            // Raising the parent rather than this control puts the item above its siblings in the
            // containing Panel.
            if (parent != null) {
                Panel.SetZIndex(parent, 1);
            }
            dragObserver.OnDragStarted(ActualWidth, ActualHeight);
        }

        private void MarginThumbOnMouseEnter(object sender, MouseEventArgs e) {
            SelectionBorder.Opacity = 1;
            // All Thumb children of RootGrid fade out, including the hovered one, while the border
            // shows.
            foreach (Thumb thumb in RootGrid.Children.OfType<Thumb>()) {
                thumb.Opacity = 0;
            }
        }

        private void MarginThumbOnMouseLeave(object sender, MouseEventArgs e) {
            SelectionBorder.Opacity = 0;
            foreach (Thumb thumb in RootGrid.Children.OfType<Thumb>()) {
                thumb.Opacity = 1;
            }
        }

        /// <summary>
        /// An explicitly bound DragObserver wins over the DataContext.
        /// </summary>
        private IDragObserverViewModel dragObserver {
            get {
                if (DragObserver != null) {
                    return DragObserver;
                }

                return DataContext as IDragObserverViewModel;
            }
        }

        private DateTime prevTime = DateTime.Now;
        /// <summary>
        /// Deltas that arrive within 50 ms of the last forwarded one are dropped: events at 30 ms
        /// and 60 ms after prevTime skip the first, forward the second and restart timing there.
        /// </summary>
        private void MarginThumbOnDragDelta(object sender, DragDeltaEventArgs e) {
            TimeSpan span = (DateTime.Now - prevTime);
            if (span.TotalMilliseconds < 50) {
                return;
            }

            prevTime = DateTime.Now;
            dragObserver.OnDragDelta(e.HorizontalChange.RoundDeviation(), e.VerticalChange.RoundDeviation(), (sender as Thumb).HorizontalAlignment, (sender as Thumb).VerticalAlignment);
        }
    }
}
