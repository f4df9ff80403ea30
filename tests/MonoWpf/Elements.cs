// Test-only stand-in for WPF element types that tested classes hold in fields (see PresentationFramework.csproj).
namespace System.Windows
{
	public class Window { }

	public static class SystemParameters
	{
		public static double PrimaryScreenWidth => 1920;

		public static double PrimaryScreenHeight => 1080;
	}
}

namespace System.Windows.Controls
{
	public class StackPanel { }

	public class TextBlock { }
}

namespace System.Windows.Documents
{
	public class Inline { }

	public class Run : Inline { }
}
