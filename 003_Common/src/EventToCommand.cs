/*
 * Runs an ICommand when an element raises a chosen mouse or focus event, set up through attached
 * properties. Setting Command on a FrameworkElement queues a Loaded handler. On Loaded, that
 * handler reads EventType, marks the element Subscribed and attaches a single event handler. The
 * attached handler reads Command and CommandParameter from the sender each time the event fires
 * and passes them to ExecCommand.
 */
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Common
{
    public class EventToCommand
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(EventToCommand),
            new PropertyMetadata(null, (a, b) =>
            {
                var element = a as FrameworkElement;

                // A Loaded handler is queued only when the value changes from null to a command.
                // Replacing command A with command B takes effect through the existing handler,
                // which reads B when the event fires.
                if (element != null && b.OldValue == null && b.NewValue != null)
                {
                    if (!GetSubscribed(element))
                    {
                        element.Loaded += (s, e1) =>
                        {
                            element = s as FrameworkElement;

                            // If the command was cleared before the element loaded, nothing is
                            // attached on this Loaded.
                            if (GetCommand(element) == null)
                            {
                                return;
                            }

                            // Loaded can fire again when the element re-enters the visual tree,
                            // and more than one Loaded handler may be queued. The Subscribed flag
                            // makes sure the event is wired only once per element.
                            if (GetSubscribed(element))
                            {
                                return;
                            }

                            SetSubscribed(element, true);

                            // EventType is read here rather than when Command is set, so the two
                            // may be assigned in any order before the element loads. If EventType
                            // is never set, the default is MouseEnter. Once the element is
                            // subscribed, later changes to EventType are not seen.
                            var type = GetEventType(element);

                            switch (type)
                            {
                                case EventToCommandEventTypes.MouseEnter:
                                    element.MouseEnter += (s1, e2) =>
                                        ExecCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement));

                                    break;

                                case EventToCommandEventTypes.MouseLeftButtonDown:
                                    element.MouseLeftButtonDown += (s1, e2) =>
                                        ExecCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement));

                                    break;

                                case EventToCommandEventTypes.MouseLeave:
                                    element.MouseLeave += (s1, e2) =>
                                        ExecCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement));

                                    break;

                                // LostFocus is served by PreviewLostKeyboardFocus, which tunnels.
                                // It therefore also fires when keyboard focus leaves any
                                // descendant of the element.
                                case EventToCommandEventTypes.LostFocus:
                                    element.PreviewLostKeyboardFocus += (s1, e2) =>
                                        ExecCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement));

                                    break;
                            }
                        };
                    }
                }
            }));

        public static readonly DependencyProperty EventTypeProperty =
            DependencyProperty.RegisterAttached("EventType", typeof(EventToCommandEventTypes), typeof(EventToCommand),
                new PropertyMetadata(EventToCommandEventTypes.MouseEnter));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof (object), typeof (EventToCommand),
                new PropertyMetadata(null));

        /// <summary>
        /// Per-element flag that is set on the first successful Loaded; the code here only ever
        /// sets it to true.
        /// </summary>
        public static readonly DependencyProperty SubscribedProperty =
            DependencyProperty.RegisterAttached("Subscribed", typeof(bool), typeof(EventToCommand),
                new PropertyMetadata(false));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static EventToCommandEventTypes GetEventType(DependencyObject obj)
        {
            return (EventToCommandEventTypes)obj.GetValue(EventTypeProperty);
        }

        public static void SetEventType(DependencyObject obj, EventToCommandEventTypes value)
        {
            obj.SetValue(EventTypeProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        public static bool GetSubscribed(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedProperty);
        }

        public static void SetSubscribed(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedProperty, value);
        }

        private static void ExecCommand(ICommand cmd, object parameter)
        {
            // A command that cannot execute is skipped silently, as is a missing command.
            if (cmd != null && cmd.CanExecute(parameter))
            {
                cmd.Execute(parameter);
            }
        }
    }
}
