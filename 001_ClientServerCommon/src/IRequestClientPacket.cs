namespace ClientServerCommon
{
	/// <summary>
	/// A client packet to which the server answers with a TAnswer.
	/// </summary>
	public interface IRequestClientPacket<TAnswer> : IClientPacket
	{
	}
}
