// Stand-in for Prism's Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>: a typed event published synchronously to its subscribers.
using System;

namespace Microsoft.Practices.Prism.Events
{
	/// <summary>
	/// An event carrying a payload of type TPayload. Publish calls every live subscriber on the
	/// publishing thread, in subscription order; an exception from a subscriber reaches the
	/// publisher.
	/// </summary>
	public class CompositePresentationEvent<TPayload> : EventBase
	{
		public void Subscribe(Action<TPayload> action)
		{
			AddSubscriber(action);
		}

		/// <summary>
		/// Removes the first subscription made with the same method on the same target.
		/// </summary>
		public void Unsubscribe(Action<TPayload> subscriber)
		{
			RemoveSubscriber(subscriber);
		}

		public void Publish(TPayload payload)
		{
			foreach (Delegate subscriber in GetLiveSubscribers())
				((Action<TPayload>)subscriber)(payload);
		}
	}
}
