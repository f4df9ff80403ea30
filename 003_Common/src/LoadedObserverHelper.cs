/*
 * Calls an element's ILoadedObserver once the element is loaded, at once if it already is,
 * otherwise from a Loaded handler that detaches itself before reading the current observer.
 */
using System.Windows;

namespace Common
{
	public static class LoadedObserverHelper
	{
		public static readonly DependencyProperty ObserverProperty = DependencyProperty.RegisterAttached(
			"Observer",
			typeof(ILoadedObserver),
			typeof(LoadedObserverHelper),
			new PropertyMetadata(null, (a, b) =>
			{
				if (b.NewValue == null)
					return;

				var el = a as FrameworkElement;
				if (!el.IsLoaded)
				{
					// Removing first keeps a single handler when the observer is set repeatedly
					// before loading.
					el.Loaded -= OnElementLoaded;
					el.Loaded += OnElementLoaded;
				}
				else
					GetObserver(el).OnLoaded();
			}));

		private static void OnElementLoaded(object sender, RoutedEventArgs e)
		{
			var el = (FrameworkElement) sender;
			el.Loaded -= OnElementLoaded;
			var observer = GetObserver(el);
			// Null when the value was cleared before loading, since clearing returns early without
			// detaching.
			if (observer != null)
				observer.OnLoaded();
		}

		public static ILoadedObserver GetObserver(DependencyObject obj)
		{
			return (ILoadedObserver) obj.GetValue(ObserverProperty);
		}

		public static void SetObserver(DependencyObject obj, ILoadedObserver value)
		{
			obj.SetValue(ObserverProperty, value);
		}
	}
}
