/*
 * Exception raised when parsing a hand fails. It keeps the Hh string it was given, and ToString
 * prints it between the message and the stack trace and inner exception.
 */
using System;

namespace ZenreVex.Common
{
	public partial class HandParsingException : Exception
	{
		public HandParsingException( string hh, Exception inner ) : this( "Hand parsing exception", hh, inner )
		{
		}


		public HandParsingException( string message, string hh, Exception inner ) : base( message, inner )
		{
			Hh = hh;
		}


		public HandParsingException( string message, string hh ) : base( message )
		{
			Hh = hh;
		}


		public override string ToString()
		{
			return string.Format( "{0}\nHh\n{1}\n\nStackTrace\n{2}\n\nInnerStackTrace\n{3}", Message, Hh, StackTrace, InnerException );
		}


		public string Hh { get; set; }
	}
}
