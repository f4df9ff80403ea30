using System.Windows;

namespace Common
{
	/// <summary>
	/// An attached property to observe mouse interactions with items on ListBoxes.
	/// </summary>
	public class ListBoxItemHelper
	{
		/// <summary>
		/// Setting the value attaches a single GotFocus handler, and clearing it detaches that
		/// handler.
		/// </summary>
		public static readonly DependencyProperty ItemFocusedObserverProperty = DependencyProperty.RegisterAttached(
			"ItemFocusedObserver",
			typeof(IItemFocusedObserver),
			typeof(ListBoxItemHelper),
			new PropertyMetadata(null, (a, b) =>
			{
				var el = a as FrameworkElement;
				el.GotFocus -= OnItemGotFocus;
				if (b.NewValue != null)
					el.GotFocus += OnItemGotFocus;
			}));

		private static void OnItemGotFocus(object sender, RoutedEventArgs e1)
		{
			// The observer is read at event time; the handler is attached only while it is set.
			var el = (FrameworkElement) sender;
			var observer = GetItemFocusedObserver(el);
			observer.OnItemFocused(el.DataContext);
		}

		public static IItemFocusedObserver GetItemFocusedObserver(DependencyObject obj)
		{
			return (IItemFocusedObserver) obj.GetValue(ItemFocusedObserverProperty);
		}

		public static void SetItemFocusedObserver(DependencyObject obj, IItemFocusedObserver value)
		{
			obj.SetValue(ItemFocusedObserverProperty, value);
		}

		/// <summary>
		/// PreviewMouseLeftButtonDown tunnels, so a click on any child inside the item also reports
		/// it.
		/// </summary>
		public static readonly DependencyProperty MouseClickOnItemObserverProperty = DependencyProperty.RegisterAttached(
			"MouseClickOnItemObserver",
			typeof(IMouseClickOnItemObserver),
			typeof(ListBoxItemHelper),
			new PropertyMetadata(null, (a, b) =>
			{
				var el = a as FrameworkElement;
				// Each change of the value adds another handler, and the observer is read at event
				// time.
				el.PreviewMouseLeftButtonDown += (s, e1) =>
				{
					var observer = GetMouseClickOnItemObserver(el);
					if (observer != null)
						observer.OnMouseClickOnItem(el.DataContext);
				};
			}));

		public static IMouseClickOnItemObserver GetMouseClickOnItemObserver(DependencyObject obj)
		{
			return (IMouseClickOnItemObserver) obj.GetValue(MouseClickOnItemObserverProperty);
		}

		public static void SetMouseClickOnItemObserver(DependencyObject obj, IMouseClickOnItemObserver value)
		{
			obj.SetValue(MouseClickOnItemObserverProperty, value);
		}
	}
}
