// Test-only stand-in for the message box types of WPF's PresentationFramework that tested classes name in signatures and method bodies (see PresentationFramework.csproj).
namespace System.Windows
{
	public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

	/// <summary>
	/// Present so that methods naming it compile under Mono; a message box can't be shown there.
	/// </summary>
	public static class MessageBox
	{
		public static MessageBoxResult Show(string messageBoxText)
		{
			throw new NotSupportedException("No message boxes under Mono: " + messageBoxText);
		}
	}
}
