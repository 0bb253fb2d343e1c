using System;
using System.Collections.Generic;

namespace Prism.Events
{
	/// <summary>
	/// Wraps one subscriber of an Event. The base event holds only the Invoke delegate, so the
	/// invoker is the subscription's target and Invoke is the one method every wrapper shares.
	/// </summary>
	internal abstract class HandlerInvokerBase<TPayload>
	{
		private readonly Action<TPayload> invoke;

		protected HandlerInvokerBase(Delegate subscriber, Action<TPayload> invoke)
		{
			Subscriber = subscriber ?? throw new ArgumentNullException(nameof(subscriber));
			this.invoke = invoke;
		}

		public Delegate Subscriber { get; }

		public void Invoke(TPayload payload)
		{
			invoke(payload);
		}
	}

	/// <summary>Calls a subscriber that takes the payload.</summary>
	internal sealed class HandlerInvoker<TPayload> : HandlerInvokerBase<TPayload>
	{
		public HandlerInvoker(Action<TPayload> action, Event<TPayload> owner)
			: base(action, action)
		{
		}
	}

	/// <summary>Calls a subscriber that takes an EventContext around the payload.</summary>
	internal sealed class EventContextHandlerInvoker<TPayload> : HandlerInvokerBase<TPayload>
	{
		public EventContextHandlerInvoker(Action<EventContext<TPayload>> action, Event<TPayload> owner)
			: base(action, payload => action(new EventContext<TPayload>(payload, owner)))
		{
		}
	}

	/// <summary>The invokers of one Event, found again by the subscriber they wrap.</summary>
	internal sealed class CompositePresentationEventHandlerInvokerCollection<TPayload>
	{
		private readonly List<HandlerInvokerBase<TPayload>> invokers = new List<HandlerInvokerBase<TPayload>>();

		public void Add(HandlerInvokerBase<TPayload> invoker)
		{
			lock (invokers)
				invokers.Add(invoker);
		}

		public List<HandlerInvokerBase<TPayload>> RemoveWhere(Action<TPayload> subscriber) => RemoveWhere((Delegate)subscriber);

		public List<HandlerInvokerBase<TPayload>> RemoveWhere(Action<EventContext<TPayload>> subscriber) => RemoveWhere((Delegate)subscriber);

		private List<HandlerInvokerBase<TPayload>> RemoveWhere(Delegate subscriber)
		{
			lock (invokers)
			{
				var removed = invokers.FindAll(invoker => Equals(invoker.Subscriber, subscriber));
				invokers.RemoveAll(removed.Contains);
				return removed;
			}
		}
	}
}
