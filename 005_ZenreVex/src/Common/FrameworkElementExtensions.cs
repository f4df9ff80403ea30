using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObteTia;

namespace ZenreVex.Common
{
    /// <summary>
    /// Fluent layout helpers for elements built in code: each sets something on the element and
    /// returns it (or the new wrapper) for chaining.
    /// </summary>
    public static class FrameworkElementExtensions
    {
        public static T WithMargin<T>(this T el, double left = 0, double top = 0, double right = 0, double bottom = 0) where T : FrameworkElement
        {
            el.Margin = new Thickness(left, top, right, bottom);
            return el;
        }

        public static T WithOpacity<T>(this T el, double opacity) where T : UIElement
        {
            el.Opacity = opacity;
            return el;
        }

        public static T AlignToCenter<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Center, VerticalAlignment.Center);
        }

        public static T AlignLeftCenter<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Left, VerticalAlignment.Center);
        }

        public static T AlignLeftTop<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Left, VerticalAlignment.Top);
        }

        public static T AlignLeftBottom<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Left, VerticalAlignment.Bottom);
        }

        public static T AlignRightCenter<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Right, VerticalAlignment.Center);
        }

        public static T AlignRightTop<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Right, VerticalAlignment.Top);
        }

        /// <summary>
        /// Left alignment only; the vertical alignment is kept.
        /// </summary>
        public static T AlignToLeft<T>(this T el) where T : FrameworkElement
        {
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        public static T AlignToStretchCenter<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Stretch, VerticalAlignment.Center);
        }

        /// <summary>
        /// Sets the side of the parent DockPanel the element docks to.
        /// </summary>
        public static T WithDock<T>(this T el, Dock dock) where T : UIElement
        {
            DockPanel.SetDock(el, dock);
            return el;
        }

        private static T Align<T>(this T el, HorizontalAlignment horizontal, VerticalAlignment vertical) where T : FrameworkElement
        {
            el.HorizontalAlignment = horizontal;
            el.VerticalAlignment = vertical;
            return el;
        }

        /// <summary>
        /// The element inside a scroll viewer on a dark background; horizontal scrolling only when
        /// asked for.
        /// </summary>
        public static ScrollViewer PackedIntoDarkScrollViewer(this FrameworkElement el, bool horizontalScroll)
        {
            return new ScrollViewer
            {
                Content = el,
                Background = new SolidColorBrush(Color.FromRgb(0x2C, 0x2C, 0x2C)),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = horizontalScroll ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled
            };
        }

        /// <summary>
        /// The element inside a border that clips it to rounded corners.
        /// </summary>
        public static ClippingBorder PackIntoClippingBorder(this FrameworkElement el)
        {
            return new ClippingBorder
            {
                CornerRadius = new CornerRadius(3),
                Child = el,
                HorizontalAlignment = el.HorizontalAlignment,
                VerticalAlignment = el.VerticalAlignment
            };
        }

        public static Expander PackedIntoExpander(this FrameworkElement el, object header)
        {
            return new Expander { Header = header, Content = el, IsExpanded = true };
        }

        /// <summary>
        /// The expander opens as the bool field or property propertyName of the settings object says,
        /// and writes its state back there, saving the settings, whenever it is opened or closed.
        /// </summary>
        public static Expander SaveExpansionState(this Expander expander, object config, string propertyName)
        {
            var type = config.GetType();
            var field = type.GetField(propertyName, BindingFlags.Instance | BindingFlags.Public);
            var property = field == null ? type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public) : null;

            var value = field != null ? field.GetValue(config) : property?.GetValue(config, null);
            if (value is bool isExpanded)
                expander.IsExpanded = isExpanded;

            RoutedEventHandler save = (s, e) =>
            {
                if (field != null)
                    field.SetValue(config, expander.IsExpanded);
                else
                    property?.SetValue(config, expander.IsExpanded, null);

                type.GetMethod("Save", Type.EmptyTypes)?.Invoke(config, null);
            };
            expander.Expanded += save;
            expander.Collapsed += save;

            return expander;
        }

        /// <summary>
        /// The window may be at most as large as the working area of the screen.
        /// </summary>
        public static T SetOpenToFitWorkingArea<T>(this T window) where T : Window
        {
            window.MaxWidth = SystemParameters.WorkArea.Width;
            window.MaxHeight = SystemParameters.WorkArea.Height;
            return window;
        }

        /// <summary>
        /// The window may be at most as high as the working area of the screen.
        /// </summary>
        public static T ReduceHeightToFitWorkingArea<T>(this T window) where T : Window
        {
            window.MaxHeight = SystemParameters.WorkArea.Height;
            return window;
        }
    }
}
