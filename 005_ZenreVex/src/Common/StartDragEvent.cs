/*
 * Turns mouse input into drag-start routed events on elements whose Enabled property is set.
 * Enabling hooks button handlers for the left button, or the right button when DragByRightMouse is
 * true. A press records the start point and subscribes to that element's mouse moves. Once the
 * pointer passes the system drag distance with the button held, PreviewDragInitiated and then
 * DragInitiated are raised on the element, and the move subscription is dropped. The start point
 * and button flags are static, so all enabled elements share one gesture state.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using global::Common;

    public class StartDragEvent
    {
        #region Constants

        /// <summary>
        /// Raised by MouseMove with plain RoutedEventArgs whose source is the pressed element.
        /// Raising it ends move tracking, so it fires at most once per press.
        /// </summary>
        public static readonly RoutedEvent DragInitiatedEvent = EventManager.RegisterRoutedEvent(
            "DragInitiated",
            RoutingStrategy.Bubble,
            typeof(MouseEventHandler),
            typeof(StartDragEvent));

        /// <summary>
        /// Raised on every qualifying move until release or DragInitiated, because PreviewMouseMove
        /// does not unsubscribe.
        /// </summary>
        public static readonly RoutedEvent PreviewDragInitiatedEvent = EventManager.RegisterRoutedEvent(
            "PreviewDragInitiated",
            RoutingStrategy.Tunnel,
            typeof(MouseEventHandler),
            typeof(StartDragEvent));

        public static readonly DependencyProperty IsBlockedProperty = DependencyProperty.RegisterAttached(
            "IsBlocked",
            typeof(bool),
            typeof(StartDragEvent),
            new PropertyMetadata(false));

        /// <summary>
        /// Per-element flag, used only by StartMouseMoveEvent and StopMouseMoveEvent, so that each
        /// element has at most one pair of move handlers.
        /// </summary>
        public static readonly DependencyProperty SubscribedToMouseMoveProperty = DependencyProperty.RegisterAttached(
            "SubscribedToMouseMove",
            typeof(bool),
            typeof(StartDragEvent),
            new PropertyMetadata(false));

        /// <summary>
        /// Button handlers are attached on the element's next Loaded event, or at once if it is
        /// already loaded.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled",
            typeof(bool),
            typeof(StartDragEvent),
            new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Handlers are chosen from this value when they are attached, so a later change applies
        /// only at the next Enabled change or Loaded event.
        /// </summary>
        public static readonly DependencyProperty DragByRightMouseProperty = DependencyProperty.RegisterAttached(
            "DragByRightMouse",
            typeof(bool),
            typeof(StartDragEvent),
            new PropertyMetadata(false));

        #endregion

        #region Static Fields

        /// <summary>
        /// Position from GetPosition(null), relative to the window root; it is reset to (0,0) on
        /// release.
        /// </summary>
        private static Point mouseStartPoint;

        /// <summary>
        /// Set by the left preview press and cleared on release; CheckDragStart accepts a
        /// left-button drag only while this is true.
        /// </summary>
        private static bool isDragByLeftMouse;

        private static bool isDragByRightMouse;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Objects that are not UIElements are ignored without error.
        /// </summary>
        public static void AddDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var element = d as UIElement;

            if (element != null)
            {
                element.AddHandler(DragInitiatedEvent, handler);
            }
        }

        public static void AddPreviewDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var element = d as UIElement;

            if (element != null)
            {
                element.AddHandler(PreviewDragInitiatedEvent, handler);
            }
        }

        public static bool GetIsBlocked(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBlockedProperty);
        }

        public static void SetIsBlocked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBlockedProperty, value);
        }

        public static bool GetSubscribedToMouseMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedToMouseMoveProperty);
        }

        public static void SetSubscribedToMouseMove(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedToMouseMoveProperty, value);
        }

        public static void RemoveDragInitiatedrHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var element = d as UIElement;

            if (element != null)
            {
                element.RemoveHandler(DragInitiatedEvent, handler);
            }
        }


        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }



        public static bool GetDragByRightMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(DragByRightMouseProperty);
        }

        public static void SetDragByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(DragByRightMouseProperty, value);
        }  

        #endregion

        #region Methods

        /// <summary>
        /// Everything is unhooked first, so turning Enabled off leaves no handlers behind and
        /// setting it twice does not stack them. An element that is already loaded is wired at
        /// once, because its Loaded event has already passed.
        /// </summary>
        private static void OnEnabledChanged(DependencyObject a, DependencyPropertyChangedEventArgs c)
        {
            var el = a as FrameworkElement;

            el.Loaded -= OnElementLoaded;
            DetachButtonHandlers(el);
            StopMouseMoveEvent(el);

            if ((bool)c.NewValue)
            {
                el.Loaded += OnElementLoaded;

                if (el.IsLoaded)
                {
                    AttachButtonHandlers(el);
                }
            }
        }

        private static void OnElementLoaded(object s, RoutedEventArgs e1)
        {
            AttachButtonHandlers((FrameworkElement)s);
        }

        /// <summary>
        /// Detaching first keeps repeated Loaded events harmless, since removing an absent delegate
        /// does nothing.
        /// </summary>
        private static void AttachButtonHandlers(FrameworkElement el)
        {
            DetachButtonHandlers(el);

            if (GetDragByRightMouse(el))
            {
                el.MouseRightButtonDown += MouseRightButtonDown;
                el.PreviewMouseRightButtonDown += PreviewMouseRightButtonDown;
                el.PreviewMouseRightButtonUp += PreviewMouseRightButtonUp;
            }
            else
            {
                el.MouseLeftButtonDown += MouseLeftButtonDown;
                el.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
                el.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUp;
            }
        }

        private static void DetachButtonHandlers(FrameworkElement el)
        {
            el.MouseRightButtonDown -= MouseRightButtonDown;
            el.PreviewMouseRightButtonDown -= PreviewMouseRightButtonDown;
            el.PreviewMouseRightButtonUp -= PreviewMouseRightButtonUp;
            el.MouseLeftButtonDown -= MouseLeftButtonDown;
            el.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            el.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the button test reads as (right mode, right
        /// pressed and right flag) or (left pressed and left flag). Either axis must then exceed
        /// the system minimum: with a threshold of 4, a press at (100,100) and a move to (105,101)
        /// give diff (-5,-1), and 5 &gt; 4 starts the drag.
        /// </summary>
        private static bool CheckDragStart(object a, MouseEventArgs c)
        {
            var sender = a;
            var position = c.GetPosition(null);
            var diff = mouseStartPoint - position;

            if (GetDragByRightMouse((DependencyObject)sender) && c.RightButton == MouseButtonState.Pressed && isDragByRightMouse
                || c.LeftButton == MouseButtonState.Pressed && isDragByLeftMouse)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // A blocked element directly under the pointer vetoes the drag, even when that
                    // element is the sender.
                    if (GetIsBlocked((DependencyObject)c.OriginalSource))
                    {
                        return false;
                    }

                    if (c.OriginalSource == sender)
                    {
                        return true;
                    }

                    if (c.OriginalSource is UIElement)
                    {
                        // FindParent receives a predicate matching a blocked element or the
                        // sender. A blocked result other than the sender cancels the drag, while
                        // the sender itself or no result lets it through.
                        var parent = c.OriginalSource.Cast<UIElement>().FindParent(x => GetIsBlocked(x) || Equals(x, sender));

                        if (parent != null && !Equals(parent, sender) && GetIsBlocked(parent))
                        {
                            return false;
                        }
                    }

                    // Sources that are not UIElements skip the ancestor check.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tunnelling input arrives before the bubbling MouseMove, so PreviewDragInitiated reaches
        /// listeners before DragInitiated.
        /// </summary>
        private static void PreviewMouseMove(object a, MouseEventArgs c)
        {
            if (CheckDragStart(a, c))
            {
                var el = a as UIElement;
                el.RaiseEvent(new RoutedEventArgs(PreviewDragInitiatedEvent, a));
            }
        }

        private static void MouseMove(object a, MouseEventArgs c)
        {
            if (CheckDragStart(a, c))
            {
                var el = a as UIElement;
                el.RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, a));
                StopMouseMoveEvent(a);
            }
        }

        /// <summary>
        /// The tunnelling press arms the left flag and records the start point. The bubbling press
        /// below repeats the subscription, which the SubscribedToMouseMove guard makes harmless.
        /// </summary>
        private static void PreviewMouseLeftButtonDown(object a, MouseButtonEventArgs c)
        {
            StartMouseMoveEvent(a);
            isDragByLeftMouse = true;
            mouseStartPoint = c.GetPosition(null);
        }

        /// <summary>
        /// Clearing the flag and start point stops later moves with no button held from starting a
        /// drag.
        /// </summary>
        private static void PreviewMouseLeftButtonUp(object a, MouseButtonEventArgs c)
        {
            StopMouseMoveEvent(a);
            mouseStartPoint = new Point();
            isDragByLeftMouse = false;
        }

        private static void MouseLeftButtonDown(object a, MouseButtonEventArgs c)
        {
            StartMouseMoveEvent(a);
            mouseStartPoint = c.GetPosition(null);
        }

        /// <summary>
        /// Tracking stops only in right-button mode, but the shared flag and start point are reset
        /// either way.
        /// </summary>
        private static void PreviewMouseRightButtonUp(object a, MouseButtonEventArgs c)
        {
            if (GetDragByRightMouse(a as DependencyObject))
            {
                StopMouseMoveEvent(a);
            }

            isDragByRightMouse = false;
            mouseStartPoint = new Point();
        }

        /// <summary>
        /// The move subscription depends on DragByRightMouse, while the right flag is armed
        /// whenever this handler runs.
        /// </summary>
        private static void PreviewMouseRightButtonDown(object a, MouseButtonEventArgs c)
        {
            if (GetDragByRightMouse(a as DependencyObject))
            {
                StartMouseMoveEvent(a);
            }

            isDragByRightMouse = true;
            mouseStartPoint = c.GetPosition(null);
        }

        private static void MouseRightButtonDown(object a, MouseButtonEventArgs c)
        {
            if (GetDragByRightMouse(a as DependencyObject))
            {
                StartMouseMoveEvent(a);
            }

            mouseStartPoint = c.GetPosition(null);
        }

        private static void StartMouseMoveEvent(object a)
        {
            var el = a as UIElement;

            if (GetSubscribedToMouseMove(el))
            {
                return;
            }

            el.MouseMove += MouseMove;
            el.PreviewMouseMove += PreviewMouseMove;
            SetSubscribedToMouseMove(el, true);
        }


        /// <summary>
        /// The early return lets OnEnabledChanged and the button-up handlers call this method
        /// unconditionally.
        /// </summary>
        private static void StopMouseMoveEvent(object a)
        {
            var el = a as UIElement;

            if (!GetSubscribedToMouseMove(el))
            {
                return;
            }

            el.MouseMove -= MouseMove;
            el.PreviewMouseMove -= PreviewMouseMove;
            SetSubscribedToMouseMove(el, false);
        }
        #endregion
    }
}
