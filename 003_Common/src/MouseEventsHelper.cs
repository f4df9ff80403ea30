using System.Windows;

namespace Common
{
	public class MouseEventsHelper
	{
		public static readonly DependencyProperty MouseLeaveObserverProperty = DependencyProperty.RegisterAttached(
			"MouseLeaveObserver",
			typeof(IMouseLeaveObserver),
			typeof(MouseEventsHelper),
			new PropertyMetadata(null, (a, d) =>
			{
				// Handlers are only added on a change from null to a value, so replacing one
				// observer with another reuses the existing handler.
				if (d.NewValue == null)
					return;

				if (d.OldValue == null)
				{
					var el = a as UIElement;
					// The observer is read on each MouseLeave, so it is null after the value is
					// cleared and no call is made then.
					el.MouseLeave += (s, e1) => { var o = GetMouseLeaveObserver(el); if (o != null) o.OnMouseLeave(); };
				}
			}));

		public static IMouseLeaveObserver GetMouseLeaveObserver(DependencyObject obj)
		{
			return (IMouseLeaveObserver) obj.GetValue(MouseLeaveObserverProperty);
		}

		public static void SetMouseLeaveObserver(DependencyObject obj, IMouseLeaveObserver value)
		{
			obj.SetValue(MouseLeaveObserverProperty, value);
		}
	}
}
