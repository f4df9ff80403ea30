using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// Who sends a packet: the machine's fingerprint and name, the serial key if any, the
	/// session the server gave, the packs in use and the client's version.
	/// </summary>
	[ProtoContract]
	public class ClientPacketHeader
	{
		[ProtoMember(1)]
		public string FingerPrint { get; set; }

		[ProtoMember(2)]
		public Guid? SerialKey { get; set; }

		[ProtoMember(3)]
		public Guid? SessionId { get; set; }

		[ProtoMember(4)]
		public string MachineName { get; set; }

		[ProtoMember(5)]
		public List<string> UsedPacksIds { get; set; }

		/// <summary>
		/// The client version as text, e.g. "3.2.1.208".
		/// </summary>
		[ProtoMember(6)]
		public string Version { get; set; }

		private ClientPacketHeader()
		{
		}

		/// <summary>
		/// The version is kept in its text form (its ToString), which is what the server reads.
		/// </summary>
		public ClientPacketHeader(string fingerPrint, Guid? serialKey, Guid? sessionId, string machineName, IEnumerable<string> usedPacksIds, object version)
		{
			FingerPrint = fingerPrint;
			SerialKey = serialKey;
			SessionId = sessionId;
			MachineName = machineName;
			UsedPacksIds = usedPacksIds?.ToList();
			Version = version?.ToString();
		}
	}
}
