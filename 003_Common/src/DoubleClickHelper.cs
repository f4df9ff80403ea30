/*
 * Turns a double press of the mouse on an element into a command call and an observer
 * notification, both set up through attached properties. Setting Command or DoubleClickObserver to
 * a non-null value switches Enabled on. Enabled's change callback then attaches one preview
 * handler, for either the left or the right button. That handler reads Command, CommandParameter
 * and the observer from the element at click time, so they can change later without any rewiring.
 */
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Common
{
    public class DoubleClickHelper
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof (ICommand), typeof (DoubleClickHelper),
                new PropertyMetadata(null, (a, b) =>
                {
                    // Clearing the command returns early and leaves Enabled true. An element that
                    // is already enabled is not enabled again, so this callback never attaches a
                    // second handler.
                    if (b.NewValue == null || GetEnabled(a))
                    {
                        return;
                    }

                    SetEnabled(a, true);
                }));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof (object), typeof (DoubleClickHelper),
                new PropertyMetadata(null));

        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof (bool), typeof (DoubleClickHelper),
                new PropertyMetadata(false, (a, b) =>
                {
                    // ByRightClick is read only once, when Enabled turns true, so it must be set
                    // before Command or DoubleClickObserver; changing it later keeps the button
                    // chosen first. A change back to false removes nothing.
                    if ((bool) b.NewValue)
                    {
                        var el = a as FrameworkElement;
                        if (GetByRightClick((DependencyObject) el))
                        {
                            el.PreviewMouseRightButtonDown += (s, e1) =>
                            {
                                // The preview event tunnels before the element's own mouse-down
                                // handlers run. ClickCount counts rapid presses, so a count of 2
                                // fires the action and a third quick press, with ClickCount 3, is
                                // ignored.
                                if (e1.ClickCount == 2)
                                {
                                    var command = GetCommand(el);

                                    if (command != null)
                                    {
                                        command.Execute(GetCommandParameter(el));
                                    }

                                    // The observer is notified whether or not a command is set,
                                    // and either one alone is enough to enable the element.
                                    DoubleClickHelper.GetDoubleClickObserver(el)?.OnDoubleClick();

                                    // Marking the event handled keeps the bubbling MouseDown, and
                                    // any handlers not registered for handled events, from seeing
                                    // the second press.
                                    e1.Handled = true;
                                }
                            };
                        }
                        else
                        {
                            el.PreviewMouseLeftButtonDown += (s, e1) =>
                            {
                                if (e1.ClickCount == 2)
                                {
                                    var command = GetCommand(el);

                                    if (command != null)
                                    {
                                        command.Execute(GetCommandParameter(el));
                                    }

                                    DoubleClickHelper.GetDoubleClickObserver(el)?.OnDoubleClick();

                                    e1.Handled = true;
                                }
                            };
                        }
                    }
                }));

        public static readonly DependencyProperty DoubleClickObserverProperty =
            DependencyProperty.RegisterAttached("DoubleClickObserver", typeof (IDoubleClickObserver), typeof (DoubleClickHelper),
                new PropertyMetadata(null, (a, b) =>
                {
                    // This mirrors the Command callback: an observer with no command still wires
                    // up the handler.
                    if (b.NewValue != null && !GetEnabled(a))
                    {
                        SetEnabled(a, true);
                    }
                }));

        /// <summary>
        /// Chooses which button is watched. The Enabled callback explains when this value is read.
        /// </summary>
        public static readonly DependencyProperty ByRightClickProperty =
            DependencyProperty.RegisterAttached("ByRightClick", typeof (bool), typeof (DoubleClickHelper),
                new PropertyMetadata(false));


        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand) obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }
        
        public static IDoubleClickObserver GetDoubleClickObserver(DependencyObject obj)
        {
            return (IDoubleClickObserver) obj.GetValue(DoubleClickObserverProperty);
        }

        public static void SetDoubleClickObserver(DependencyObject obj, IDoubleClickObserver value)
        {
            obj.SetValue(DoubleClickObserverProperty, value);
        }
        
        public static bool GetByRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(ByRightClickProperty);
        }

        public static void SetByRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ByRightClickProperty, value);
        }
    }
}
