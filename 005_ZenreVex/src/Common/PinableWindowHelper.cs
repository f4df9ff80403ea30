/*
 * Adds pin support to WPF windows through attached properties: IsPinable says a window may be
 * pinned, IsPinned records that it has been, and CloseIfNotPinned closes a window only while it is
 * unpinned. PinOnRightClick and PinOnLeftClick hook the window's preview mouse-down events, and
 * ToPinOnMoved hooks a MovingHelper moved event; each of these handlers pins the window when it is
 * pinable. Fluent extension methods set these properties and return the same window for chaining.
 * Nothing here sets IsPinned back to false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public static class PinableWindowHelper
    {
        #region dependency properties

        /// <summary>
        /// Acts as a gate: the click and move handlers check it on every event, so clearing it
        /// later stops pinning without unhooking anything.
        /// </summary>
        public static readonly DependencyProperty IsPinableProperty =
            DependencyProperty.RegisterAttached("IsPinable", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        public static bool GetIsPinable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinableProperty);
        }

        public static void SetIsPinable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinableProperty, value);
        }



        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.RegisterAttached("IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        public static bool GetIsPinned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinnedProperty);
        }

        public static void SetIsPinned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinnedProperty, value);
        }



        public static readonly DependencyProperty PinOnRightClickProperty =
            DependencyProperty.RegisterAttached("PinOnRightClick", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false, PinOnRightClickChanged));

        public static bool GetPinOnRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(PinOnRightClickProperty);
        }

        public static void SetPinOnRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(PinOnRightClickProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so each += is matched by at most
        /// one -=; targets that are not a Window are ignored.
        /// </summary>
        private static void PinOnRightClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window)
            {
                if ((bool)e.NewValue == true)
                    window.PreviewMouseRightButtonDown += Window_MouseRightButtonDown;
                else
                    window.PreviewMouseRightButtonDown -= Window_MouseRightButtonDown;
            }
        }



        #endregion PinOnRightClickProperty


        #region PinOnLeftClickProperty

        public static readonly DependencyProperty PinOnLeftClickProperty =
            DependencyProperty.RegisterAttached("PinOnLeftClick", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false, PinOnLeftClickChanged));

        public static bool GetPinOnLeftClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(PinOnLeftClickProperty);
        }

        public static void SetPinOnLeftClick(DependencyObject obj, bool value)
        {
            obj?.SetValue(PinOnLeftClickProperty, value);
        }

        private static void PinOnLeftClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window)
            {
                // The left button reuses the same handler as the right button, so both pin in the
                // same way.
                if ((bool)e.NewValue == true)
                    window.PreviewMouseLeftButtonDown += Window_MouseRightButtonDown;
                else
                    window.PreviewMouseLeftButtonDown -= Window_MouseRightButtonDown;
            }
        }

        #endregion PinOnLeftClickProperty



        /// <summary>
        /// Pins from a preview event without marking it handled, so the click still reaches the
        /// window's content.
        /// </summary>
        private static void Window_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GetIsPinable((Window)sender))
                SetIsPinned((Window)sender, true);
        }

        private static void MoveWindow_Moved(object sender, MovingHelper.MovedEventArgs e)
        {
            if (GetIsPinable((Window)sender))
                SetIsPinned((Window)sender, true);
        }


        /// <summary>
        /// Returns the window whether or not it was closed; if closing throws, the exception is
        /// logged and null is returned.
        /// </summary>
        public static Window CloseIfNotPinned(this Window wnd)
        {
            try
            {
                if (!GetIsPinned(wnd))
                    wnd.Close();

                return wnd;
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("in PinableWindowHelper.CloseIfNotPinned", ex);
                return null;
            }
        }

        public static Window PinIfPinable(this Window wnd)
        {
            if (GetIsPinable(wnd))
                SetIsPinned(wnd, true);

            return wnd;
        }

        #region old

        public static T ToPinOnRightClick<T>(this T wnd) where T : Window
        {
            SetIsPinable(wnd, true);
            SetPinOnRightClick(wnd, true);
            return wnd;
        }

        /// <summary>
        /// A null window is tolerated here and returned unchanged.
        /// </summary>
        public static T SetPinOnLeftClick<T>(this T wnd) where T : Window
        {
            if (wnd != null)
            {
                SetIsPinable(wnd, true);
                SetPinOnLeftClick(wnd, true);
            }

            return wnd;
        }

        /// <summary>
        /// Leaves IsPinable as it is, so clicks pin only if the window was made pinable elsewhere;
        /// passing false unhooks both buttons.
        /// </summary>
        public static T ToPinOnMouseClick<T>(this T wnd, bool value = true) where T : Window
        {
            SetPinOnLeftClick(wnd, value);
            SetPinOnRightClick(wnd, value);
            return wnd;
        }

        /// <summary>
        /// Any click or move hooks stay attached but stop pinning.
        /// </summary>
        public static T SetIsNotPinable<T>(this T wnd) where T : Window
        {
            SetIsPinable(wnd, false);
            return wnd;
        }

        /// <summary>
        /// MovingHelper owns the moved event; the handler pins on each move while the window is
        /// pinable.
        /// </summary>
        public static T ToPinOnMoved<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
                MovingHelper.AddMovedHandler(wnd, MoveWindow_Moved);
            else
                MovingHelper.RemoveMovedHandler(wnd, MoveWindow_Moved);

            return wnd;
        }

        /// <summary>
        /// For a variable typed exactly as Window the non-generic overload is chosen; for a
        /// subclass this generic one wins, returning the derived type, or null after logging with
        /// the type name if closing fails.
        /// </summary>
        public static T CloseIfNotPinned<T>(this T wnd) where T : Window
        {
            try
            {
                if (!GetIsPinned(wnd))
                    wnd.Close();

                return wnd;
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException(string.Format("in PinableWindowHelper.CloseIfNotPinned<{0}>()", typeof(T)), ex);
                return default(T);
            }
        }

        #endregion old
    }
}
