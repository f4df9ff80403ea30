/*
 * Exception raised while handling a hand. It keeps the Hand, and ToString puts the Hand's HH text
 * between the message and the stack trace and inner exception.
 */
using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
	public partial class HandHandlingException : Exception
	{
		public HandHandlingException( Hand hand, Exception inner ) : this( "Exception in hand handling", hand, inner )
		{
		}


		public HandHandlingException( string message, Hand hand, Exception inner ) : base( message, inner )
		{
			Hand = hand;
		}


		public override string ToString()
		{
			return string.Format( "{0}\r\nHh\r\n{1}\r\n\r\nStack\r\n{2}\r\n\r\nInner\r\n{3}", Message, Hand.HH, StackTrace, InnerException );
		}


		public Hand Hand;
	}
}
