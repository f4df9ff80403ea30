/*
 * Makes WPF elements and windows draggable with the mouse through attached properties. Setting
 * Enabled to true hooks the element's Loaded event. That hook subscribes mouse down, move and up
 * handlers chosen by the left/right and preview flags as they stand at that moment. Mouse down
 * records the cursor's screen position, and each move shifts the element by the cursor difference
 * since the previous move, in the way ContainerType selects. Drag state lives in static fields
 * shared by every element, so one drag runs at a time. The Moved routed event reports either each
 * step or the total on release.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common
{
	public static class MovingHelper
	{        
        /// <summary>
        /// Registers the Moved routed event and every attached property once per application
        /// domain, before any getter or setter below can run.
        /// </summary>
        static MovingHelper()
        {            
            // Direct strategy: Moved is raised only on the dragged element itself and does not
            // travel up or down the tree.
            MovedEvent = EventManager.RegisterRoutedEvent("Moved", RoutingStrategy.Direct, typeof(MovedEventHandler), typeof(MovingHelper));

            // EnableIt runs whenever Enabled changes; only a change to true installs the mouse
            // handlers.
            EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(false, EnableIt));
            MoveByLeftMouseProperty = DependencyProperty.RegisterAttached("MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
            MoveByRightMouseProperty = DependencyProperty.RegisterAttached("MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
            // With no value set, an element is treated as sitting in a Grid and is moved through
            // its Margin.
            ContainerTypeProperty = DependencyProperty.RegisterAttached("ContainerType", typeof(ContainerTypes), typeof(MovingHelper), new UIPropertyMetadata(ContainerTypes.Grid));
            // Defaults to true, so a dragged element captures the mouse and keeps receiving moves
            // when the cursor leaves its bounds.
            AllowCaptureMouseProperty = DependencyProperty.RegisterAttached("AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(true));
            MarginRestrictionProperty = DependencyProperty.RegisterAttached("MarginRestriction", typeof(MarginRestrictionTypes), typeof(MovingHelper), new PropertyMetadata(MarginRestrictionTypes.None));
            // Read once, at Loaded time, to pick between tunnelling Preview events and bubbling
            // mouse events.
            SubsribeOnPreviewEventsProperty = DependencyProperty.RegisterAttached("SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

            // When true, Moved is raised on every mouse move with that step's shift; when false,
            // it is raised once on button release with the accumulated shift.
            PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached("PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
            // A null Condition means dragging may always start; otherwise it must return true at
            // mouse down.
            ConditionProperty = DependencyProperty.RegisterAttached("Condition", typeof(Func<bool>), typeof(MovingHelper), new PropertyMetadata(null));
        }

        public delegate void MovedEventHandler(object sender, MovedEventArgs args);

        /// <summary>
        /// Delta is in the element's own units: for Grid, Canvas and FindClosestParent the cursor
        /// difference is divided by the parent scale when GetScaleTransform returns one.
        /// </summary>
        public class MovedEventArgs : RoutedEventArgs
        {            
            public Point Delta;
        }

        public enum ContainerTypes
        {
            /// <summary>
            /// Moves the element by shifting its Margin, divided by the scale of its parent when
            /// that parent is a Grid.
            /// </summary>
            Grid = 0,
            /// <summary>
            /// Moves the element through its Canvas left and top values; its parent must be a
            /// Canvas.
            /// </summary>
            Canvas = 1,
            /// <summary>
            /// Moves a Window by its Left and Top without clamping to any screen area.
            /// </summary>
            Desktop = 2,
            /// <summary>
            /// A window moved on the screen, kept within the area of all monitors.
            /// </summary>
            Screen = 3,
            /// <summary>
            /// Like Grid, with the margin moved inside whatever panel is the element's parent.
            /// </summary>
            FindClosestParent = 4,
        }

        public static readonly RoutedEvent MovedEvent;

		public static readonly DependencyProperty EnabledProperty;
		public static readonly DependencyProperty MoveByLeftMouseProperty;
        public static readonly DependencyProperty MoveByRightMouseProperty;
		public static readonly DependencyProperty ContainerTypeProperty;
		public static readonly DependencyProperty AllowCaptureMouseProperty;
		public static readonly DependencyProperty MarginRestrictionProperty;
		public static readonly DependencyProperty SubsribeOnPreviewEventsProperty;
        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty;
        public static readonly DependencyProperty ConditionProperty;        

        #region static fields
        /// <summary>
        /// Cursor screen position at the previous mouse down or move; each move measures its
        /// difference from here and then overwrites it.
        /// </summary>
        static Point startContainerMouseCoordinats;
		/// <summary>
		/// Sum of the shifts applied since the last mouse down; reset there and reported by
		/// MouseUpHandler when events aren't continuous.
		/// </summary>
		static Point shiftDelta;
		/// <summary>
		/// Set by a mouse down that passed the Enabled and Condition checks and cleared on mouse
		/// up; moves do nothing while it is false.
		/// </summary>
		static bool startForThisElement;
		/// <summary>
		/// Marks that at least one move step happened, so a click without movement raises no Moved
		/// event.
		/// </summary>
		static bool isMoving;
        #endregion

        #region routed event pass through
        /// <summary>
        /// These follow the Add/Remove handler naming WPF expects for an attached event in XAML; a
        /// target that isn't a UIElement is silently ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            var uie = d as UIElement;

            if (uie != null)
            {
                uie.AddHandler(MovedEvent, handler);
            }
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void RemoveMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            var uie = d as UIElement;

            if (uie != null)
            {
                uie.RemoveHandler(MovedEvent, handler);
            }
        }
        #endregion

        #region property access methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool GetMoveByLeftMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByLeftMouseProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetMoveByLeftMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByLeftMouseProperty, value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool GetMoveByRightMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByRightMouseProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetMoveByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByRightMouseProperty, value);
        }
      
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ContainerTypes GetContainerType(DependencyObject obj)
        {
            return (ContainerTypes)obj.GetValue(ContainerTypeProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetContainerType(DependencyObject obj, ContainerTypes value)
        {
            obj.SetValue(ContainerTypeProperty, value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool GetAllowCaptureMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowCaptureMouseProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetAllowCaptureMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowCaptureMouseProperty, value);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static MarginRestrictionTypes GetMarginRestriction(DependencyObject obj)
        {
            return (MarginRestrictionTypes)obj.GetValue(MarginRestrictionProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetMarginRestriction(DependencyObject obj, MarginRestrictionTypes value)
        {
            obj.SetValue(MarginRestrictionProperty, value);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool GetSubsribeOnPreviewEvents(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubsribeOnPreviewEventsProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetSubsribeOnPreviewEvents(DependencyObject obj, bool value)
        {
            obj.SetValue(SubsribeOnPreviewEventsProperty, value);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool GetPublishBoolEventContinuosly(DependencyObject obj)
        {
            return (bool)obj.GetValue(PublishBoolEventContinuoslyProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetPublishBoolEventContinuosly(DependencyObject obj, bool value)
        {
            obj.SetValue(PublishBoolEventContinuoslyProperty, value);
        }
        
        /// <summary>
        /// The stored delegate is called at each mouse down, so its answer can change between
        /// drags.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Func<bool> GetCondition(DependencyObject obj)
        {
            return (Func<bool>)obj.GetValue(ConditionProperty);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SetCondition(DependencyObject obj, Func<bool> value)
        {
            obj.SetValue(ConditionProperty, value);
        }
        #endregion             

        #region base routines
        /// <summary>
        /// Handlers go on in the Loaded callback, so the left, right and preview flags must be set
        /// before the element loads. Changing them later does not change which events are hooked.
        /// Setting Enabled to false adds nothing here, and MouseDownHandler's Enabled check then
        /// stops new drags.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static void EnableIt(DependencyObject a, DependencyPropertyChangedEventArgs b)
		{
			var el = (FrameworkElement)a;
            if (el != null)
            {
                if ((bool)b.NewValue)
                    el.Loaded += (s, e1) =>
                    {
                        // In preview mode the right button wins: when both flags are set, only the
                        // right-button preview events are hooked in this branch.
                        if (GetSubsribeOnPreviewEvents(el))
                        {                            
                            if (GetMoveByRightMouse(el))
                            {
                                el.PreviewMouseRightButtonDown += MouseDownHandler;
                                el.PreviewMouseRightButtonUp += MouseUpHandler;
                                el.PreviewMouseMove += MouseMoveHandler;
                            }
                            else if (GetMoveByLeftMouse(el))
                            {
                                el.PreviewMouseLeftButtonDown += MouseDownHandler;
                                el.PreviewMouseLeftButtonUp += MouseUpHandler;
                                el.PreviewMouseMove += MouseMoveHandler;
                            }
                        }
                        else
                        {                            
                            if (GetMoveByRightMouse(el))
                            {
                                el.MouseRightButtonDown += MouseDownHandler;
                                el.MouseRightButtonUp += MouseUpHandler;
                                el.MouseMove += MouseMoveHandler;
                            }
                        }
                        // Runs whatever the preview flag, so a left-button element always gets the
                        // bubbling down and up handlers.
                        if (GetMoveByLeftMouse(el))
                        {
                            el.MouseLeftButtonDown += MouseDownHandler;
                            el.MouseLeftButtonUp += MouseUpHandler;                            
                            // When right-button moving is also on, a move handler was already
                            // added above, so MouseMove isn't added a second time here.
                            if (!GetMoveByRightMouse(el))
                                el.MouseMove += MouseMoveHandler;
                        }                    
                    };
            }
		}

		/// <summary>
		/// Starts a drag only when Enabled is true and Condition is null or returns true; otherwise
		/// the press is ignored and later moves stay inert.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static void MouseDownHandler(object a, MouseButtonEventArgs b)
		{
			var uiElement = a as UIElement;

			if (GetEnabled(uiElement) && (GetCondition(uiElement) == null || GetCondition(uiElement).Invoke()))
			{
				if (GetAllowCaptureMouse(uiElement))				            
                    uiElement.CaptureMouse();
				            
				// Positions are taken in screen coordinates, so the measured difference doesn't
				// depend on the element moving under the cursor.
				startContainerMouseCoordinats = MousePositionProvider.GetMousePositionOnScreen();
				// Starts a fresh total for this drag; the previous drag's accumulated shift is
				// discarded.
				shiftDelta = new Point();
				startForThisElement = true;

            }
		}

		/// <summary>
		/// Works incrementally: each call moves the element by the cursor travel since the previous
		/// call. For example, a cursor going from (100,50) to (110,45) gives a difference of
		/// (10,-5).
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static void MouseMoveHandler(object a, System.Windows.Input.MouseEventArgs b)
		{            
			var nowContainerMouseCoordinats = MousePositionProvider.GetMousePositionOnScreen();            

			var eventSender = (DependencyObject)a;

			// && binds tighter than ||, so a held button counts only if that button's flag is set
			// on this element.
			if (GetMoveByLeftMouse(eventSender) && Mouse.LeftButton == MouseButtonState.Pressed ||
                GetMoveByRightMouse(eventSender) && Mouse.RightButton == MouseButtonState.Pressed)			
			{                				                
				// The mouse-down flag is shared by all elements, so this guards against moves
				// arriving with no accepted press.
				if (startForThisElement)
				{
					isMoving = true;
                    
                    var diffX = nowContainerMouseCoordinats.X - startContainerMouseCoordinats.X;
					var diffY = nowContainerMouseCoordinats.Y - startContainerMouseCoordinats.Y;
                    var el = (FrameworkElement)a;
                    // A null parent here, when the parent isn't a Grid, leaves scale null and
                    // moves by the raw difference.
                    var elParent = el.Parent as Grid;
                    Point? scale = null;

                    switch (GetContainerType(el))
                    {
                        case ContainerTypes.Grid:
                            // With a scale of (2,2), the difference (10,-5) shifts the margin by
                            // (5,-2.5), so the element tracks the cursor on a zoomed parent.
                            scale = elParent?.GetScaleTransform();

                            if (scale.HasValue)
                                el.Margin = el.Margin.Shift(diffX / scale.Value.X, diffY / scale.Value.Y);
                            else el.Margin = el.Margin.Shift(diffX, diffY);
                            break;
                        case ContainerTypes.Canvas:
                            // This cast requires a Canvas parent; the Canvas position is advanced
                            // by the scaled difference as in the Grid case.
                            var cnv = (Canvas)el.Parent;

                            scale = cnv?.GetScaleTransform();

                            if (scale.HasValue)
                            {                                
                                el.SetLeft(el.GetLeft() + diffX / scale.Value.X);
                                el.SetTop(el.GetTop() + diffY / scale.Value.Y);                                
                            }
                            else
                            {                                
                                el.SetLeft(el.GetLeft() + diffX);
                                el.SetTop(el.GetTop() + diffY);                                
                            }
                            break;
                        case ContainerTypes.Desktop:                            
                            // Desktop and Screen both require the element itself to be a Window,
                            // which is moved in screen units with no scaling.
                            var container = (Window)el;

							container.Left += diffX;
							container.Top += diffY;

							break;
                        case ContainerTypes.Screen:
                            // Clamps each edge into the virtual screen spanning all monitors. With
                            // VirtualScreenLeft 0, width 1920 and a 400-wide window at Left 1600,
                            // a move of +50 gives Min(1650, 1520), so Left becomes 1520.
                            var window = (Window)el;

                            window.Left = Math.Max(SystemParameters.VirtualScreenLeft,
                                Math.Min(window.Left + diffX, SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - window.ActualWidth));
                            window.Top = Math.Max(SystemParameters.VirtualScreenTop,
                                Math.Min(window.Top + diffY, SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight - window.ActualHeight));
                            break;
                        case ContainerTypes.FindClosestParent:
                            // Prefers the logical parent and falls back to the visual parent, so
                            // elements inside templates still find a scale source.
                            var parent = (el.Parent ?? System.Windows.Media.VisualTreeHelper.GetParent(el)) as System.Windows.Media.Visual;
                            scale = parent?.GetScaleTransform();

                            if (scale.HasValue)
                                el.Margin = el.Margin.Shift(diffX / scale.Value.X, diffY / scale.Value.Y);
                            else el.Margin = el.Margin.Shift(diffX, diffY);
                            break;
					}
                    
					// scale is still null for Desktop and Screen, so their reported shift is the
					// raw screen difference.
					var shift = scale.HasValue ? new Point(diffX / scale.Value.X, diffY / scale.Value.Y) : new Point(diffX, diffY);

                    // Capturing the margin before and after CheckRestrictions lets the reported
                    // shift include any correction. For example, a Left margin of 3 moved by -10
                    // reaches -7; LeftTop pulls it back to 0, so the shift becomes -10 + 7 = -3.
                    var marginBefore = el.Margin;
                    CheckRestrictions(el);
                    shift.X += el.Margin.Left - marginBefore.Left;
                    shift.Y += el.Margin.Top - marginBefore.Top;

					// Adds this step into the drag total that MouseUpHandler reports.
					shiftDelta = shiftDelta.Shift(shift);

                    // Continuous mode reports only this step's shift, so listeners sum the deltas
                    // themselves if they need a total.
                    if (GetPublishBoolEventContinuosly(eventSender) && el != null)                    
                        el.RaiseEvent(new MovedEventArgs { Delta = shift, RoutedEvent = MovedEvent });                        
                }
			}
			// Updated even when no button is held, so the first step of a drag measures from the
			// last seen position rather than a stale one.
			startContainerMouseCoordinats = nowContainerMouseCoordinats;
		}
        
		/// <summary>
		/// Ends any drag for the shared state, whichever element receives the release.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static void MouseUpHandler(object a, MouseButtonEventArgs b)
		{
			var uiElement = a as FrameworkElement;

			// Mirrors the capture in MouseDownHandler, which only happens when AllowCaptureMouse
			// is true.
			if (GetAllowCaptureMouse(uiElement))
				uiElement.ReleaseMouseCapture();
			
			// Clearing this first makes any later move events inert until the next accepted mouse
			// down.
			startForThisElement = false;
			
			if (isMoving)
			{
				isMoving = false;

				// In non-continuous mode this is the single Moved event of the drag, carrying the
				// sum of all steps.
				if (!GetPublishBoolEventContinuosly(uiElement) && uiElement != null)
					uiElement.RaiseEvent(new MovedEventArgs { Delta = shiftDelta, RoutedEvent = MovedEvent });
            }

            // Marked handled even when nothing moved, so later handlers on this route see the
            // release only if they listen to handled events.
            b.Handled = true;
		}

		/// <summary>
		/// Adjusts the margin after a move step; MouseMoveHandler folds any change it makes into
		/// the reported shift.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		static void CheckRestrictions(FrameworkElement el)
		{
            var restriction = GetMarginRestriction(el);

            switch (restriction)
            {
                case MarginRestrictionTypes.None:
                    return;
                // Pushes a negative Left or Top margin back to zero, keeping the element from
                // passing its container's left and top edges.
                case MarginRestrictionTypes.LeftTop:
                    if (el.Margin.Left < 0)                                                    
                        el.ShiftMargin(-el.Margin.Left,0);
                    if (el.Margin.Top < 0)
                        el.ShiftMargin(0, -el.Margin.Top);
                    break;                
                // Any restriction value other than LeftTop leaves the margin as it is.
                default:
                    return;
            }
	    }
        #endregion

        /// <summary>
        /// Chainable setup for a window dragged by the left button in plain screen movement. It
        /// must run before the window loads, because handlers are chosen on Loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
            {
                SetEnabled(wnd, true);
                SetMoveByLeftMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            else
            {
                // Leaves Enabled and the handlers in place; MouseMoveHandler's live flag check
                // stops left-button drags from moving the window.
                SetMoveByLeftMouse(wnd, false);
            }
            return wnd;
        }
        
        /// <summary>
        /// Chainable like ToMoveWindowByLeftMouse; a false argument changes nothing, and the window
        /// is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T ToMoveByRightMouse<T>(this T wnd, bool condition = true) where T : Window
        {
            if (condition)
            {
                // Enabled is set only when off, so an already enabled window gets no second pass
                // through EnableIt.
                if (!GetEnabled(wnd))
                {
                    SetEnabled(wnd, true);
                }
                SetMoveByRightMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            return wnd;
        }
    }
}
