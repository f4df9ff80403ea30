// Stand-in for Prism's Microsoft.Practices.Prism.Events event aggregator: an in-process registry of event objects.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
	/// <summary>
	/// Creates each event type on first request and returns that same instance afterwards, so
	/// every caller of one aggregator publishes and subscribes on the same object.
	/// </summary>
	public class EventAggregator : IEventAggregator
	{
		private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

		public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
		{
			lock (_events)
			{
				if (!_events.TryGetValue(typeof(TEventType), out EventBase existing))
				{
					existing = new TEventType();
					_events.Add(typeof(TEventType), existing);
				}

				return (TEventType)existing;
			}
		}
	}
}
