// Stand-in for the product's licence/version server, which is not part of this project and can't
// be had (see RefusingServer). It always refuses: no active trial, no subscription, no packs.
//
//   LicenseServer.exe [--version <newest client version>] [--update <update file>]
//
// run in a folder whose servers.txt names "address:port:fileRequestPort", as the program reads it.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ClientServerCommon;

namespace LicenseServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var serverInfo = ServerInfo.Parse(File.ReadAllLines("servers.txt").First(x => !string.IsNullOrWhiteSpace(x)));
			new RefusingServer(serverInfo, Option(args, "--version"), Option(args, "--update")).Start();
			Console.WriteLine($"Refusing licence server on {serverInfo.ServerIp}:{serverInfo.Port}, update file on port {serverInfo.FileRequestPort}");
			Thread.Sleep(Timeout.Infinite);
		}

		private static string Option(string[] args, string name)
		{
			var i = Array.IndexOf(args, name);
			return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
		}
	}
}
