/*
 * Fatal data exception for failures while loading base stats; being a DataFatalException, it can
 * be caught as one.
 */
namespace ZenreVex.Common
{
	public class LoadingBaseStatsException : DataFatalException
	{
		public LoadingBaseStatsException()
		{
		}


		public LoadingBaseStatsException( string message ) : base( message )
		{
		}


		public LoadingBaseStatsException( string message, System.Exception inner ) : base( message, inner )
		{
		}
	}
}
