using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Tree of hover popups: an element (or the window holding it) knows the popup it opened, and a
    /// popup knows the element that opened it. Hovering an element opens its popup; leaving the
    /// element without entering the popup closes it, unless the popup was pinned. Opening a popup
    /// first closes the other unpinned popups of the same window.
    /// </summary>
    public static class PopupTreeHelper
    {
        public const int CloseDelayMs = 300;

        public static readonly DependencyProperty CreatePopupFuncProperty = DependencyProperty.RegisterAttached(
            "CreatePopupFunc", typeof(Func<Window>), typeof(PopupTreeHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty GuidProperty = DependencyProperty.RegisterAttached(
            "Guid", typeof(Guid), typeof(PopupTreeHelper), new PropertyMetadata(Guid.Empty));

        public static readonly DependencyProperty ParentElementProperty = DependencyProperty.RegisterAttached(
            "ParentElement", typeof(DependencyObject), typeof(PopupTreeHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty ChildPopupWindowProperty = DependencyProperty.RegisterAttached(
            "ChildPopupWindow", typeof(Window), typeof(PopupTreeHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty ParentDrawnElementProperty = DependencyProperty.RegisterAttached(
            "ParentDrawnElement", typeof(object), typeof(PopupTreeHelper), new PropertyMetadata(null));

        public static Func<Window> GetCreatePopupFunc(DependencyObject obj) => (Func<Window>)obj.GetValue(CreatePopupFuncProperty);

        public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value) => obj.SetValue(CreatePopupFuncProperty, value);

        public static Guid GetGuid(DependencyObject obj) => (Guid)obj.GetValue(GuidProperty);

        /// <summary>
        /// Gives the element and the popup it opened one shared id.
        /// </summary>
        public static void SetGuid(DependencyObject element, Window popupWindow)
        {
            var guid = Guid.NewGuid();
            element.SetValue(GuidProperty, guid);
            popupWindow.SetValue(GuidProperty, guid);
        }

        public static DependencyObject GetParentElement(Window popupWindow) => (DependencyObject)popupWindow.GetValue(ParentElementProperty);

        public static void SetParentElement(Window popupWindow, DependencyObject element) => popupWindow.SetValue(ParentElementProperty, element);

        public static Window GetChildPopupWindow(DependencyObject obj) => (Window)obj.GetValue(ChildPopupWindowProperty);

        public static void SetChildPopupWindow(DependencyObject obj, Window popupWindow) => obj.SetValue(ChildPopupWindowProperty, popupWindow);

        public static object GetParentDrawnElement(Window popupWindow) => popupWindow.GetValue(ParentDrawnElementProperty);

        public static void SetParentDrawnElement(Window popupWindow, object drawnElement) => popupWindow.SetValue(ParentDrawnElementProperty, drawnElement);

        /// <summary>
        /// Opens the hovered element's popup, unless it is already open.
        /// </summary>
        public static void OnMouseHovered(object sender, RoutedEventArgs e)
        {
            var element = sender as DependencyObject;
            var createPopup = element != null ? GetCreatePopupFunc(element) : null;
            if (createPopup == null)
                return;

            var openedPopup = GetChildPopupWindow(element);
            if (openedPopup != null && openedPopup.IsVisible)
                return;

            CloseAllChildPopupsOfParentWindow(element);

            var popupWindow = createPopup();
            if (popupWindow == null)
                return;

            SetGuid(element, popupWindow);
            SetParentElement(popupWindow, element);
            SetChildPopupWindow(element, popupWindow);

            var parentWindow = element.FindParentWindow();
            if (parentWindow != null)
                SetChildPopupWindow(parentWindow, popupWindow);

            popupWindow.Show();
            MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, (s, args) => popupWindow.CloseIfNotPinned());
        }

        /// <summary>
        /// Closes the element's popup a moment after the mouse left the element, unless the mouse
        /// went into the popup or the popup is pinned.
        /// </summary>
        public static void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            var element = sender as DependencyObject;
            var popupWindow = element != null ? GetChildPopupWindow(element) : null;
            if (popupWindow == null)
                return;

            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(CloseDelayMs) };
            timer.Tick += (s, a) =>
            {
                timer.Stop();
                if (!popupWindow.IsMouseOver && !IsMouseOverElement(element))
                    CloseWithChildren(popupWindow);
            };
            timer.Start();
        }

        /// <summary>
        /// Closes the unpinned popup opened from the window holding the element, and the popups
        /// opened from it.
        /// </summary>
        public static void CloseAllChildPopupsOfParentWindow(DependencyObject element)
        {
            var parentWindow = element.FindParentWindow();
            var popupWindow = parentWindow != null ? GetChildPopupWindow(parentWindow) : null;
            if (popupWindow == null)
                return;

            CloseWithChildren(popupWindow);
        }

        private static void CloseWithChildren(Window popupWindow)
        {
            if (PinableWindowHelper.GetIsPinned(popupWindow))
                return;

            var child = GetChildPopupWindow(popupWindow);
            if (child != null && child != popupWindow)
                CloseWithChildren(child);

            popupWindow.Close();
        }

        private static bool IsMouseOverElement(DependencyObject element)
        {
            if (element is UIElement uiElement)
                return uiElement.IsMouseOver;
            if (element is ContentElement contentElement)
                return contentElement.IsMouseOver;
            return false;
        }
    }
}
