using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.Extensions
{
	public static class UIElementCollectionExtensions
	{
		/// <summary>
		/// The first child that is a FrameworkElement and matches the predicate, or null.
		/// </summary>
		public static FrameworkElement FirstFrameworkElementOrDefault(this UIElementCollection children, Func<FrameworkElement, bool> predicate)
		{
			return children.OfType<FrameworkElement>().FirstOrDefault(predicate);
		}
	}
}
