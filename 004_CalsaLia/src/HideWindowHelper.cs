/*
 * Attached bool property that makes a window's visibility follow a value, usually a bound
 * view-model property. The change callback calls Show when the new value is true and Hide when it
 * is false. The default is true, and WPF calls the callback only when the effective value actually
 * changes.
 */
namespace CalsaLia
{
	using System.Windows;

	using Common;

	public class HideWindowHelper
	{
		/// <summary>
		/// Registered as attached, so XAML can set or bind it on any element, including a Window
		/// that does not declare it.
		/// </summary>
		public static readonly DependencyProperty IsVisibleProperty =
			DependencyProperty.RegisterAttached(
				"IsVisible",
				typeof (bool),
				typeof (HideWindowHelper),
				new UIPropertyMetadata(true, IsVisibleChanged));

		public static bool GetIsVisible(DependencyObject obj)
		{
			return (bool) obj.GetValue(IsVisibleProperty);
		}

		public static void SetIsVisible(DependencyObject obj, bool value)
		{
			obj.SetValue(IsVisibleProperty, value);
		}

		private static void IsVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (args.NewValue == args.OldValue)
				return;

			if ((bool) args.NewValue)
				obj.Cast<Window>().Show();
			else
				obj.Cast<Window>().Hide();
		}
	}
}
