namespace ClientServerCommon
{
	/// <summary>
	/// A packet the client sends to the server. The header tells the server who sends it.
	/// </summary>
	public interface IClientPacket
	{
		ClientPacketHeader Header { get; set; }
	}
}
