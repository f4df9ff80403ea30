// Test-only stand-in for the property metadata types of WPF's PresentationFramework that tested classes override (see PresentationFramework.csproj).
namespace System.Windows
{
	public class FrameworkPropertyMetadata : PropertyMetadata
	{
		public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue) { }
	}
}

namespace System.Windows.Controls
{
	public static class ToolTipService
	{
		public static readonly DependencyProperty ShowDurationProperty =
			DependencyProperty.RegisterAttached("ShowDuration", typeof(int), typeof(ToolTipService), new FrameworkPropertyMetadata(5000));
	}
}
