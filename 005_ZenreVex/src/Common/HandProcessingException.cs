/*
 * Exception raised while processing a hand. When it is built from a hand it keeps the hand and
 * copies its HHString into Hh. ToString prints Hh, or the hand's DynamicMessage as JSON when Hh is
 * null, along with the stack trace and inner exception.
 */
using System;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
	public class HandProcessingException : Exception
	{
		public HandProcessingException()
		{
		}


		public HandProcessingException( string message ) : base( message )
		{
		}


		public HandProcessingException( string message, Exception inner ) : base( message, inner )
		{
		}


		public HandProcessingException( Hand hand, Exception inner ) : base( "Exception in hand processing", inner )
		{
			Hand = hand;
			// Tolerates a null hand; Hh then stays null and ToString falls back as well.
			Hh = hand?.HHString;
		}


		public override string ToString()
		{
			return string.Format( "{0}\r\nHh\r\n{1}\r\n\r\nStackTrace\r\n{2}\r\n\r\nInner\r\n{3}",
				Message, Hh ?? Hand?.DynamicMessage?.ToJson(), StackTrace, InnerException );
		}


		public string Hh { get; set; }
		public Hand Hand;
	}
}
