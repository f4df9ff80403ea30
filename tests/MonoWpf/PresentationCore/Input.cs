// Test-only stand-in for the element base, visibility, mouse and keyboard types of WPF's PresentationCore (see PresentationCore.csproj).
namespace System.Windows
{
	public enum Visibility { Visible, Hidden, Collapsed }

	public interface IInputElement { }

	public class UIElement : DependencyObject, IInputElement
	{
		public bool IsMouseCaptured { get; private set; }

		public bool CaptureMouse() => IsMouseCaptured = true;

		public void ReleaseMouseCapture() => IsMouseCaptured = false;

		protected virtual void OnMouseLeftButtonDown(Input.MouseButtonEventArgs e) { }

		protected virtual void OnMouseMove(Input.MouseEventArgs e) { }

		protected virtual void OnMouseLeftButtonUp(Input.MouseButtonEventArgs e) { }
	}
}

namespace System.Windows.Input
{
	public class KeyEventArgs : EventArgs { }

	public class MouseEventArgs : EventArgs
	{
		public Point Position { get; set; }

		public Point GetPosition(IInputElement relativeTo) => Position;
	}

	public class MouseButtonEventArgs : MouseEventArgs { }
}
