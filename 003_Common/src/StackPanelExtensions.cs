/*
 * Fluent helpers for building WPF StackPanel trees in code. WithChildren returns the parent so
 * calls can be chained, while the Add methods return the new child so it can be configured or
 * filled in turn.
 */
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Common
{
	public static class StackPanelExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StackPanel WithChildren(this StackPanel sp, params object[] pars)
		{
			foreach (var el in pars.NotNull())
			{
				// Each element must be a UIElement, or the cast throws InvalidCastException after
				// the earlier elements have already been added.
				sp.Children.Add((System.Windows.UIElement) el);
			}
			return sp;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StackPanel AddHorizontalStackPanel(this StackPanel sp)
		{
			var childSp = new StackPanel {Orientation = Orientation.Horizontal};
			sp.Children.Add(childSp);
			return childSp;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T AddChild<T>(this StackPanel sp, T child) where T : System.Windows.UIElement
		{
			sp.Children.Add(child);
			return child;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock AddTextBlock(this StackPanel sp, string text)
		{
			var tb = new TextBlock {Text = text};
			sp.Children.Add(tb);
			return tb;
		}
	}
}
