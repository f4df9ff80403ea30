/*
 * Closes windows in response to mouse input, either through attached properties set on a Window or
 * Button or through fluent extension methods that return the same window for chaining. The
 * property callbacks subscribe a lambda when a flag becomes true and never unsubscribe it. The
 * To-prefixed extensions subscribe directly without touching any property, and the click variants
 * can gate closing on a condition evaluated at each click rather than at setup.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public static class WindowAttachedProperties
    {
        public static readonly DependencyProperty CloseOnRightClickProperty =
            DependencyProperty.RegisterAttached("CloseOnRightClick", typeof(bool), typeof(WindowAttachedProperties),
                                                new PropertyMetadata(false, WindowCloseOnRightClick));

        public static readonly DependencyProperty CloseParentWindowOnClickProperty =
            DependencyProperty.RegisterAttached("CloseParentWindowOnClick", typeof(bool), typeof(WindowAttachedProperties),
                                                new PropertyMetadata(false, CloseWindowOnClick));

        /// <summary>
        /// Has no change callback, so setting it attaches no behavior within this class; it only
        /// stores the flag.
        /// </summary>
        public static readonly DependencyProperty CloseAfterNoteProperty =
            DependencyProperty.RegisterAttached("CloseAfterNote", typeof(bool), typeof(WindowAttachedProperties),
                                                new PropertyMetadata(false));

        public static bool GetCloseOnRightClick(DependencyObject obj) => (bool)obj.GetValue(CloseOnRightClickProperty);

        public static void SetCloseOnRightClick(DependencyObject obj, bool value) => obj.SetValue(CloseOnRightClickProperty, value);

        public static bool GetCloseParentWindowOnClick(DependencyObject obj) => (bool)obj.GetValue(CloseParentWindowOnClickProperty);

        public static void SetCloseParentWindowOnClick(DependencyObject obj, bool value) => obj.SetValue(CloseParentWindowOnClickProperty, value);

        public static bool GetCloseAfterNote(DependencyObject obj) => (bool)obj.GetValue(CloseAfterNoteProperty);

        public static void SetCloseAfterNote(DependencyObject obj, bool value) => obj.SetValue(CloseAfterNoteProperty, value);

        private static void CloseWindowOnClick(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property may only be set on a Button; on any other element this cast throws.
            var but = (Button)d;

            // Every change to true adds another Click handler, and none is ever removed, so
            // setting the flag back to false does not stop the button from closing its window.
            if((bool)e.NewValue && e.NewValue != e.OldValue)
            {
                // When FindParentWindow returns null the click does nothing.
                but.Click += (s, e1) => but.FindParentWindow()?.Close();
            }
        }

        private static void WindowCloseOnRightClick(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property may only be set on a Window; a false value leaves an earlier handler in
            // place, and turning it true again adds a second one.
            if((bool)e.NewValue)
            {
                var wnd = (Window)d;
                wnd.MouseRightButtonUp += (s, e1) => wnd.Close();
            }
        }

        public static T SetToCloseOnRightClick<T>(this T wnd, bool value = true) where T: Window
        {
            SetCloseOnRightClick(wnd, value);

            return wnd;
        }

        /// <summary>
        /// With no default for value, the caller must choose; true closes on any left-button
        /// release over the window.
        /// </summary>
        public static T ToCloseOnLeftMouseUp<T>(this T wnd, bool value) where T : Window
        {
            if (value)
                wnd.MouseLeftButtonUp += (s, e) => wnd.Close();

            return wnd;
        }

        public static T ToCloseOnLeftClick<T>(this T wnd, bool value = true, Func<bool> condition = null) where T : Window
        {
            if(value)
                wnd.OnMouseLeftClick(_ =>
                                     {
                                         // A null condition means every click closes; otherwise
                                         // the delegate runs at click time, so it sees the state
                                         // at that moment.
                                         if(condition == null || condition())
                                             wnd.Close();
                                     });

            return wnd;
        }

        public static T ToCloseOnRightClick<T>(this T wnd, bool value = true, Func<bool> condition = null) where T : Window
        {
            if(value)
                wnd.OnMouseRightClick(_ =>
                                      {
                                          if(condition == null || condition())
                                              wnd.Close();
                                      });

            return wnd;
        }

        /// <summary>
        /// Only records the flag on the window; nothing in this class reads it back.
        /// </summary>
        public static T ToCloseAfterNote<T>(this T wnd, bool value = true) where T : Window
        {
            SetCloseAfterNote(wnd, value);

            return wnd;
        }
    }
}
