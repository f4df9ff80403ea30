/*
 * Turns a quick press and release of a mouse button on a UIElement into MouseLeftClick or
 * MouseRightClick routed events, which bubble up the element tree. Setting the attached Enable
 * property to true hooks button-down, button-up and mouse-leave handlers on the element. A
 * button-down stores a pressed flag and a timestamp in attached properties on that element. The
 * matching button-up raises the click event only if the flag is still set and less than 150 ms
 * have passed. Leaving the element clears the flag. OnMouseLeftClick and OnMouseRightClick wrap
 * enabling and subscribing in chainable extension methods.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public static class MouseClickHelper
    {
        /// <summary>
        /// Bubbling lets ancestors of the clicked element handle the click too. Paired with the
        /// Add/Remove handler methods below, it follows the WPF attached-event pattern.
        /// </summary>
        public static readonly RoutedEvent MouseLeftClickEvent =
            EventManager.RegisterRoutedEvent("MouseLeftClick", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(MouseClickHelper));

        public static readonly RoutedEvent MouseRightClickEvent =
           EventManager.RegisterRoutedEvent("MouseRightClick", RoutingStrategy.Bubble,
               typeof(RoutedEventHandler), typeof(MouseClickHelper));


        /// <summary>
        /// Only a change to true runs the hookup. A change back to false removes no handlers.
        /// Setting true when the value is already true raises no callback, so handlers are not
        /// added twice.
        /// </summary>
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
                "Enable", typeof(bool),
                typeof(MouseClickHelper), new PropertyMetadata(false, (a, b) =>
                {
                    if ((bool)b.NewValue)
                    {
                        // The property must be set on a UIElement; any other DependencyObject
                        // fails this cast.
                        UIElement c = (UIElement)a;
                        c.MouseLeftButtonDown += Cell_MouseLeftButtonDown;
                        c.MouseLeftButtonUp += Cell_MouseLeftButtonUp;
                        // Leaving the element cancels a pending press. Pressing, dragging out and
                        // releasing therefore raises no click.
                        c.MouseLeave += (sender, args) => SetMouseLeftButtonPressed((UIElement)sender, false);

                        c.MouseRightButtonDown += Cell_MouseRightButtonDown;
                        c.MouseRightButtonUp += Cell_MouseRightButtonUp;
                        // Same cancel-on-leave rule for the right button, kept in its own flag.
                        c.MouseLeave += (sender, args) => SetMouseRightButtonPressed((UIElement)sender, false);
                    }
                }));

        /// <summary>
        /// Targets that are not UIElements are ignored without error; the same holds for the other
        /// three Add/Remove methods.
        /// </summary>
        public static void AddMouseLeftClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement uiElement)
            {
                uiElement.AddHandler(MouseLeftClickEvent, handler);
            }
        }

        public static void RemoveMouseLeftClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement uiElement)
            {
                uiElement.RemoveHandler(MouseLeftClickEvent, handler);
            }
        }

        public static void AddMouseRightClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement uiElement)
            {
                uiElement.AddHandler(MouseRightClickEvent, handler);
            }
        }

        public static void RemoveMouseRightClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement uiElement)
            {
                uiElement.RemoveHandler(MouseRightClickEvent, handler);
            }
        }

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }


        /// <summary>
        /// Written on left button-down and read on left button-up. The default false means no press
        /// is pending.
        /// </summary>
        public static readonly DependencyProperty MouseLeftButtonPressedProperty =
            DependencyProperty.RegisterAttached(
                "MouseLeftButtonPressed",
                typeof(bool),
                typeof(MouseClickHelper),
                new PropertyMetadata(false));

        /// <summary>
        /// Time of the latest left press, stamped from DateTime.Now. It is DateTime.MinValue until
        /// the first press.
        /// </summary>
        public static readonly DependencyProperty MouseLeftButtonPressedTimeProperty =
            DependencyProperty.RegisterAttached(
                "MouseLeftButtonPressedTime",
                typeof(DateTime),
                typeof(MouseClickHelper),
                new PropertyMetadata(DateTime.MinValue));

        public static bool GetMouseLeftButtonPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(MouseLeftButtonPressedProperty);
        }

        public static void SetMouseLeftButtonPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(MouseLeftButtonPressedProperty, value);
        }

        public static DateTime GetMouseLeftButtonPressedTime(DependencyObject obj)
        {
            return (DateTime)obj.GetValue(MouseLeftButtonPressedTimeProperty);
        }

        public static void SetMouseLeftButtonPressedTime(DependencyObject obj, DateTime value)
        {
            obj.SetValue(MouseLeftButtonPressedTimeProperty, value);
        }


        /// <summary>
        /// Right-button counterpart of the pressed flag, so the two buttons are tracked
        /// independently.
        /// </summary>
        public static readonly DependencyProperty MouseRightButtonPressedProperty =
          DependencyProperty.RegisterAttached(
              "MouseRightButtonPressed",
              typeof(bool),
              typeof(MouseClickHelper),
              new PropertyMetadata(false));

        public static readonly DependencyProperty MouseRightButtonPressedTimeProperty =
            DependencyProperty.RegisterAttached(
                "MouseRightButtonPressedTime",
                typeof(DateTime),
                typeof(MouseClickHelper),
                new PropertyMetadata(DateTime.MinValue));
        
        public static bool GetMouseRightButtonPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(MouseRightButtonPressedProperty);
        }

        public static void SetMouseRightButtonPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(MouseRightButtonPressedProperty, value);
        }

        public static DateTime GetMouseRightButtonPressedTime(DependencyObject obj)
        {
            return (DateTime)obj.GetValue(MouseRightButtonPressedTimeProperty);
        }

        public static void SetMouseRightButtonPressedTime(DependencyObject obj, DateTime value)
        {
            obj.SetValue(MouseRightButtonPressedTimeProperty, value);
        }

        /// <summary>
        /// Example: a down at 12.000 s and an up at 12.120 s give 120 ms, which is under 150 ms, so
        /// MouseLeftClick is raised with the element as source. An up at 12.200 s raises nothing.
        /// </summary>
        private static void Cell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (GetMouseLeftButtonPressed((UIElement)sender))
            {
                if (DateTime.Now - GetMouseLeftButtonPressedTime((UIElement)sender) < TimeSpan.FromMilliseconds(150))
                {
                    ((UIElement)sender).RaiseEvent(new RoutedEventArgs(MouseLeftClickEvent, sender));
                }
            }

            // The flag is cleared whether or not a click fired. A later up without a fresh down
            // cannot raise a click.
            SetMouseLeftButtonPressed((UIElement)sender, false);
        }

        private static void Cell_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UIElement uiElement = (UIElement)sender;
            // The flag and the time are set together, so the up handler always compares against
            // this press.
            SetMouseLeftButtonPressed(uiElement, true);
            SetMouseLeftButtonPressedTime(uiElement, DateTime.Now);
        }

        /// <summary>
        /// Enable is set before subscribing so the element gets its button handlers. Each call adds
        /// one more click handler. The sender is the element the handler was added to, so the cast
        /// back to T holds. The element is returned for chaining.
        /// </summary>
        public static T OnMouseLeftClick<T>(this T el, Action<T> action) where T : DependencyObject
        {
            SetEnable(el, true);
            AddMouseLeftClickHandler(el, (s, e) =>
             {
                 action((T)s);
             });
            return el;
        }

        private static void Cell_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (GetMouseRightButtonPressed((UIElement)sender))
            {
                // Same 150 ms window as the left button. A press held longer is not treated as a
                // click.
                TimeSpan ta = DateTime.Now - GetMouseRightButtonPressedTime((UIElement)sender);
                if (ta < TimeSpan.FromMilliseconds(150))
                {
                    ((UIElement)sender).RaiseEvent(new RoutedEventArgs(MouseRightClickEvent, sender));
                }
            }

            // The flag is reset after every right release, clicked or not.
            SetMouseRightButtonPressed((UIElement)sender, false);
        }

        private static void Cell_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetMouseRightButtonPressed((UIElement)sender, true);
            SetMouseRightButtonPressedTime((UIElement)sender, DateTime.Now);
        }

        /// <summary>
        /// Mirrors OnMouseLeftClick for the right button. It sets the same Enable property, which
        /// hooks both buttons at once.
        /// </summary>
        public static T OnMouseRightClick<T>(this T el, Action<T> action) where T : DependencyObject
        {
            SetEnable(el, true);
            AddMouseRightClickHandler(el, (s, e) =>
            {
                action((T)s);
            });
            return el;
        }
    }
}
