using System;
using System.Security.Cryptography;
using System.Text;

namespace ZenreVex
{
	/// <summary>
	/// Identifies this machine to the server and in telemetry: a hash of the machine's name, user,
	/// processor count and OS version, the same on every start.
	/// </summary>
	public class FingerPrintProvider : IFingerPrintProvider
	{
		public string GetFingerPrint()
		{
			var source = string.Join("|", Environment.MachineName, Environment.UserName, Environment.ProcessorCount, Environment.OSVersion.VersionString);
			using (var sha = SHA256.Create())
			{
				return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(source))).Replace("-", "");
			}
		}
	}
}
