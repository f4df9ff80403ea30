// Test-only stand-in for WPF element types that tested classes hold in fields or build (see PresentationFramework.csproj).
namespace System.Windows
{
	public class Window { }

	public class FrameworkElement : UIElement
	{
		public double MinWidth { get; set; }

		public double MinHeight { get; set; }

		public double ActualWidth { get; set; }

		public double ActualHeight { get; set; }
	}

	public static class SystemParameters
	{
		public static double PrimaryScreenWidth => 1920;

		public static double PrimaryScreenHeight => 1080;
	}
}

namespace System.Windows.Controls
{
	public enum Dock { Left, Top, Right, Bottom }

	public class Panel : FrameworkElement
	{
		public UIElementCollection Children { get; } = new UIElementCollection();

		public Media.Brush Background { get; set; }
	}

	public class UIElementCollection
	{
		private readonly Collections.Generic.List<UIElement> _items = new Collections.Generic.List<UIElement>();

		public int Add(UIElement element)
		{
			_items.Add(element);
			return _items.Count - 1;
		}
	}

	public class Grid : Panel { }

	public class StackPanel { }

	public class TextBlock
	{
		// WPF adds TextBlock as an owner, which gives back the same property. Mono's AddOwner would
		// also record metadata for TextBlock, so that overriding it afterwards would fail.
		public static readonly DependencyProperty FontFamilyProperty = Documents.TextElement.FontFamilyProperty;
	}
}

namespace System.Windows.Shapes
{
	public abstract class Shape : FrameworkElement
	{
		public Media.Brush Fill { get; set; }
	}

	public sealed class Rectangle : Shape { }
}
