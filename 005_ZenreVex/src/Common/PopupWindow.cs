/*
 * A borderless, non-resizable window that sizes to its content, stays out of the taskbar and opens
 * at an offset from the mouse pointer. Both factory methods wrap the given content with a 5-unit
 * offset on each axis, and the hands-list variant also sets EnableRootScrollViewer to false. When
 * the template is applied, a PART_CloseButton found in it is wired to close the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public partial class PopupWindow : Window
    {
        /// <summary>
        /// Defaults to null until a style or caller sets a brush.
        /// </summary>
        public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty = DependencyProperty.Register("TitleHoveredElementsBackgroundBrush", typeof(Brush), typeof(PopupWindow), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to true; CreateHandsListPopup is the one caller here that sets it to false.
        /// </summary>
        public static readonly DependencyProperty EnableRootScrollViewerProperty = DependencyProperty.Register("EnableRootScrollViewer", typeof(bool), typeof(PopupWindow), new PropertyMetadata(true));
        public Brush TitleHoveredElementsBackgroundBrush {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return (Brush)GetValue(TitleHoveredElementsBackgroundBrushProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(TitleHoveredElementsBackgroundBrushProperty, value);
            }
        }

        public bool EnableRootScrollViewer {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return (bool)GetValue(EnableRootScrollViewerProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(EnableRootScrollViewerProperty, value);
            }
        }
        /// <summary>
        /// A borderless window placed offsetX, offsetY from the mouse pointer.
        /// </summary>
        public PopupWindow(double offsetX, double offsetY)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            // Manual placement keeps WPF from overriding the Left and Top set below with a centred
            // position.
            WindowStartupLocation = WindowStartupLocation.Manual;

            var mouse = MousePositionProvider.GetMousePositionOnScreen();
            // The pointer position plus the offsets: a pointer at (800, 300) with offsets 5 and 5
            // gives Left 805 and Top 305, so the window's corner sits just below and right of the
            // pointer.
            Left = mouse.X + offsetX;
            Top = mouse.Y + offsetY;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PopupWindow CreateHandsListPopup(UIElement handListView)
        {
            return new PopupWindow(5.0, 5.0)
            {
                Content = handListView,
                EnableRootScrollViewer = false
            };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PopupWindow Create(UIElement content)
        {
            return new PopupWindow(5.0, 5.0)
            {
                Content = content
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The close button is optional, so a template without a part of that name still
            // applies and the window is simply not closed from its template.
            DependencyObject dependencyObject = this.GetTemplateChild("PART_CloseButton");
            if (dependencyObject != null)
            {
                dependencyObject.Cast<Button>().Click += OnCloseButtonClick;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
