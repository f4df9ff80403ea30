using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// Hover event of the parts an element draws itself. The element must be an
    /// IDrawnElementsHitTester; when the mouse rests on one of its parts for DelayMs, the
    /// MouseHoverDrawnElement event is raised with that part. Moving to another part starts the
    /// wait again.
    /// </summary>
    public static class DrawnElementMouseEvents
    {
        public const int DelayMs = 400;

        public static readonly RoutedEvent MouseHoverDrawnElementEvent = EventManager.RegisterRoutedEvent(
            "MouseHoverDrawnElement", RoutingStrategy.Direct, typeof(DrawnElementEventHandler), typeof(DrawnElementMouseEvents));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(DrawnElementMouseEvents), new PropertyMetadata(false, OnEnabledChanged));

        private static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached(
            "State", typeof(HoverState), typeof(DrawnElementMouseEvents), new PropertyMetadata(null));

        private class HoverState
        {
            public DispatcherTimer Timer;
            public object HoveredElement;
        }

        public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);

        public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

        public static void AddMouseHoverDrawnElementHandler(UIElement element, DrawnElementEventHandler handler)
        {
            element.AddHandler(MouseHoverDrawnElementEvent, handler);
        }

        public static void RemoveMouseHoverDrawnElementHandler(UIElement element, DrawnElementEventHandler handler)
        {
            element.RemoveHandler(MouseHoverDrawnElementEvent, handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;

            element.MouseMove -= OnMouseMove;
            element.MouseLeave -= OnMouseLeave;

            if (!(bool)e.NewValue)
                return;

            element.MouseMove += OnMouseMove;
            element.MouseLeave += OnMouseLeave;
        }

        private static HoverState GetState(UIElement element)
        {
            var state = (HoverState)element.GetValue(StateProperty);
            if (state != null)
                return state;

            state = new HoverState { Timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(DelayMs) } };
            state.Timer.Tick += (s, a) =>
            {
                state.Timer.Stop();
                if (state.HoveredElement != null)
                    element.RaiseEvent(new DrawnElementEventArgs(MouseHoverDrawnElementEvent, element, state.HoveredElement));
            };
            element.SetValue(StateProperty, state);
            return state;
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var hitTester = element as IDrawnElementsHitTester;
            if (hitTester == null)
                return;

            var state = GetState(element);
            var hovered = hitTester.GetHitedDrawnElement(e.GetPosition(element));
            if (Equals(hovered, state.HoveredElement))
                return;

            state.HoveredElement = hovered;
            state.Timer.Stop();
            if (hovered != null)
                state.Timer.Start();
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            var state = GetState((UIElement)sender);
            state.Timer.Stop();
            state.HoveredElement = null;
        }
    }
}
