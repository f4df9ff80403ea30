/*
 * Detects WinPCap by checking for wpcap.dll in the system directory, and runs the bundled
 * installer silently from the working directory.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Common;

namespace ZenreVex.PokerMaster.Helpers
{
	public class WinPCapInstallHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsWinPCapInstalled()
		{
			return File.Exists($"{Environment.SystemDirectory}\\wpcap.dll");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Install()
		{
			ExternalExeHelper.StartProcess($"{Environment.CurrentDirectory}\\winpcap\\winpcap.exe", "/S", null);

			// The caller is blocked for a fixed five seconds after starting the installer.
			Task.Delay(5000).Wait();
		}
	}
}
