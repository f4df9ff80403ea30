/*
 * Exception types for rejected hand data; InvalidHandDataException can carry the offending Hand.
 */
namespace ZenreVex.ParseAndProcess.Helpers
{
  public class InvalidHandDataException 
    : System.Exception
  {
    /// <summary>
    /// Stays null when the message-only constructor is used.
    /// </summary>
    readonly Hand _hand;
    public Hand Hand => _hand;

    public InvalidHandDataException(string message) : base(message)
    {
    }

    public InvalidHandDataException(string message, Hand hand) : base(message)
    {
      _hand = hand;
    }
  }

  /// <summary>
  /// A separate message-only exception type for live hand data.
  /// </summary>
  public class InvalidHandLiveDataException :System.Exception
  {
    public InvalidHandLiveDataException(string msg):base(msg)
    {
    }
  }
}
