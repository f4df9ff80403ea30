using System;
using System.Globalization;

namespace ClientServerCommon
{
	/// <summary>
	/// Where the licence/version server listens: its address, the port for packets and the port
	/// for update file downloads.
	/// </summary>
	public class ServerInfo
	{
		public string ServerIp { get; set; }

		public int Port { get; set; }

		public int FileRequestPort { get; set; }

		/// <summary>
		/// Reads "address:port:fileRequestPort", e.g. "127.0.0.1:9050:9051".
		/// </summary>
		public static ServerInfo Parse(string line)
		{
			var parts = line.Trim().Split(':');
			if (parts.Length != 3)
				throw new FormatException("Expected address:port:fileRequestPort, got \"" + line + "\"");

			return new ServerInfo
			{
				ServerIp = parts[0].Trim(),
				Port = int.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
				FileRequestPort = int.Parse(parts[2].Trim(), CultureInfo.InvariantCulture)
			};
		}
	}
}
