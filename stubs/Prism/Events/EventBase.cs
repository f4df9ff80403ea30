// Stand-in for Prism's Microsoft.Practices.Prism.Events event base: keeps an event's subscribers, holding each one weakly.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
	/// <summary>
	/// Base of every aggregated event. Subscribers are kept in subscription order. A subscriber
	/// whose delegate has a target object holds that object only weakly: once the object is
	/// collected the subscription is dropped. A static method is held for good.
	/// </summary>
	public abstract class EventBase
	{
		private readonly List<Subscriber> _subscribers = new List<Subscriber>();

		protected void AddSubscriber(Delegate action)
		{
			lock (_subscribers)
				_subscribers.Add(new Subscriber(action));
		}

		protected void RemoveSubscriber(Delegate action)
		{
			lock (_subscribers)
			{
				int index = _subscribers.FindIndex(x => x.Matches(action));
				if (index >= 0)
					_subscribers.RemoveAt(index);
			}
		}

		/// <summary>
		/// Delegates of the subscribers still alive, in subscription order; dead ones are removed.
		/// </summary>
		protected List<Delegate> GetLiveSubscribers()
		{
			var result = new List<Delegate>();
			lock (_subscribers)
			{
				for (int i = 0; i < _subscribers.Count; i++)
				{
					Delegate live = _subscribers[i].Resolve();
					if (live == null)
						_subscribers.RemoveAt(i--);
					else
						result.Add(live);
				}
			}

			return result;
		}

		private sealed class Subscriber
		{
			private readonly Delegate _staticAction;
			private readonly WeakReference _target;
			private readonly MethodInfo _method;
			private readonly Type _delegateType;

			public Subscriber(Delegate action)
			{
				if (action.Target == null)
				{
					_staticAction = action;
				}
				else
				{
					_target = new WeakReference(action.Target);
					_method = action.Method;
					_delegateType = action.GetType();
				}
			}

			public Delegate Resolve()
			{
				if (_staticAction != null)
					return _staticAction;

				object target = _target.Target;
				return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
			}

			public bool Matches(Delegate action)
			{
				if (_staticAction != null)
					return _staticAction.Equals(action);

				return action.Target != null && ReferenceEquals(_target.Target, action.Target) && _method.Equals(action.Method);
			}
		}
	}
}
