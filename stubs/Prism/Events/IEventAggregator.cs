// Stand-in for Prism's Microsoft.Practices.Prism.Events event aggregator: the contract that hands out one shared event object per event type.
namespace Microsoft.Practices.Prism.Events
{
	/// <summary>
	/// Hands out the single instance of each event type that publishers and subscribers share.
	/// </summary>
	public interface IEventAggregator
	{
		TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
	}
}
