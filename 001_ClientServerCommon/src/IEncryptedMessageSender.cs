namespace ClientServerCommon
{
	public interface IEncryptedMessageSender
	{
		TAnswer RequestUntilConnected<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer);
	}
}
