// Test-only stand-in for WPF element types that tested classes hold in fields (see PresentationFramework.csproj).
namespace System.Windows
{
	public class Window { }

	public class FrameworkElement { }

	public static class SystemParameters
	{
		public static double PrimaryScreenWidth => 1920;

		public static double PrimaryScreenHeight => 1080;
	}
}

namespace System.Windows.Controls
{
	public enum Dock { Left, Top, Right, Bottom }

	public class Grid { }

	public class StackPanel { }

	public class TextBlock
	{
		// WPF adds TextBlock as an owner, which gives back the same property. Mono's AddOwner would
		// also record metadata for TextBlock, so that overriding it afterwards would fail.
		public static readonly DependencyProperty FontFamilyProperty = Documents.TextElement.FontFamilyProperty;
	}
}
