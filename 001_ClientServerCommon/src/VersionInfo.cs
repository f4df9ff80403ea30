using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The server's answer about client versions.
	/// </summary>
	[ProtoContract]
	public class VersionInfo
	{
		/// <summary>
		/// The newest client version, e.g. "3.2.1.208".
		/// </summary>
		[ProtoMember(1)]
		public string CurrentVersion { get; set; }

		/// <summary>
		/// The requesting client's version may no longer be used.
		/// </summary>
		[ProtoMember(2)]
		public bool IsUnsupported { get; set; }

		/// <summary>
		/// The newest version must be installed before the client goes on.
		/// </summary>
		[ProtoMember(3)]
		public bool IsRequired { get; set; }
	}
}
