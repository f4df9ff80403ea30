namespace CalsaLia
{
	using Microsoft.Win32;

	/// <summary>
	/// Reads the installed .NET Framework 4.x release number from the registry key that its
	/// installer writes.
	/// </summary>
	public static class DotNetVersionHelper
	{
		/// <summary>
		/// The release number of .NET Framework 4.6 RC; every later 4.x version has a higher one.
		/// </summary>
		private const int Release46RC = 393273;

		public static bool Is46RCOrHigher()
		{
			using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
				.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
			{
				return key?.GetValue("Release") is int release && release >= Release46RC;
			}
		}
	}
}
