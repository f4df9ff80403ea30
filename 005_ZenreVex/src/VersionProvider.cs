/*
 * Holds the running version, read from the product version of CalsaLia.exe in the current
 * directory, and the newest version reported by the server. Setting VersionInfo stores the newest
 * version and fills the four number fields from the running version. Until that happens,
 * IsHigherOrEqual compares against zeros.
 */
using Common.Entities;

using System;
using System.Diagnostics;

namespace ZenreVex
{
	public static class VersionProvider
	{
		public static string NewestVersion;
		public static int FirstVersionNumber;
		public static int SecondVersionNumber;
		public static int ThirdVersionNumber;
		public static int FourthVersionNumber;

		static ClientVersionInfo version;

		public static string VersionString => FileVersionInfo.GetVersionInfo(Environment.CurrentDirectory + "\\CalsaLia.exe").ProductVersion;
		/// <summary>
		/// When no newest version is known, the program counts as up to date. Otherwise it needs an
		/// exact string match.
		/// </summary>
		public static bool IsUpToDate => NewestVersion == null || VersionString == NewestVersion;
		public static ClientVersionInfo Version => version ?? (version = ClientVersionInfo.Parse(VersionString));

		public static ClientServerCommon.VersionInfo VersionInfo
		{
			set
			{
				NewestVersion = value.CurrentVersion;

				FirstVersionNumber = Version.Main;
				SecondVersionNumber = Version.Major;
				ThirdVersionNumber = Version.Minor;
				FourthVersionNumber = Version.Fix;
			}
		}

		public static bool IsHigherOrEqual(int first, int second, int third, int forth)
		{
			return ConvertVersionToInt(FirstVersionNumber, SecondVersionNumber, ThirdVersionNumber, FourthVersionNumber)
				>= ConvertVersionToInt(first, second, third, forth);
		}

		static long ConvertVersionToInt(int a, int b, int c, int d)
		{
			return d + c * 10000L + b * 10000L * 10000L + a * 10000L * 10000L * 10000L;
		}

		public static string GetUserFriendlyVersion(string version)
		{
			if (!version.EndsWith(".0"))
				return version;

			return version.Substring(0, version.Length - 2);
		}
	}
}
