/*
 * Exception type that signals a data error the program treats as fatal, with the three standard
 * constructors.
 */
using System;

namespace ZenreVex.Common
{
	public class DataFatalException : Exception
	{
		public DataFatalException()
		{
		}


		public DataFatalException( string message ) : base( message )
		{
		}


		public DataFatalException( string message, Exception inner ) : base( message, inner )
		{
		}
	}
}
