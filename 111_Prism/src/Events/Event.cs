/*
 * Adds a shared handled status to a synchronous publish-subscribe event, so subscribers can stop
 * delivery to later subscribers and the publisher can learn the outcome. Publish and
 * PublishWithResult reset the status to NotHandled before delivering. During delivery the status
 * changes only through SetHandleStatus, and each invoker that wraps an action is given this event.
 * Every subscription is stored in the handlers collection and registered with the base under the
 * invoker's Invoke, so unsubscribing maps the original action back to those invokers.
 */
using System;

namespace Prism.Events
{
	public abstract class Event<TPayload> : SynchronousEvent<TPayload>
	{
		private readonly CompositePresentationEventHandlerInvokerCollection<TPayload> handlers;
		/// <summary>
		/// Status of the current publish, shared by all subscribers and not reset between them, so
		/// a later subscriber sees what an earlier one set.
		/// </summary>
		private EventHandleStatus handleStatus;
		
		public Event()
		{
			handlers = new CompositePresentationEventHandlerInvokerCollection<TPayload>();
		}

		public override void Publish(TPayload payload)
		{
			handleStatus = EventHandleStatus.NotHandled;
			base.Publish(payload);
		}

		public EventNotificationResult PublishWithResult(TPayload payload)
		{
			handleStatus = EventHandleStatus.NotHandled;
			var result = EventNotificationResult.NotRegistered;

			base.Publish(payload);

			// Example: with two subscribers where the first sets HandledCompleted, the wrapped
			// filter skips the second and the result is Handled. With no subscriptions the status
			// stays NotHandled and the result is NotRegistered.
			switch (handleStatus)
			{
				case EventHandleStatus.NotHandled:
					result = Subscriptions.Count == 0 ? EventNotificationResult.NotRegistered : EventNotificationResult.RegisteredNotHandled;
					break;
				case EventHandleStatus.HandledContinue:
					result = EventNotificationResult.Handled;
					break;
				case EventHandleStatus.HandledCompleted:
					result = EventNotificationResult.Handled;
					break;
				case EventHandleStatus.NotHandledAbort:
					result = EventNotificationResult.Aborted;
					break;
			}

			return result;
		}

		public void SetHandleStatus(EventHandleStatus status)
		{
			this.handleStatus = status;
		}
        
		public SubscriptionToken Subscribe(Action<EventContext<TPayload>> action)
		{
			return Subscribe(action, ThreadOption.PublisherThread);
		}

		public SubscriptionToken Subscribe(Action<EventContext<TPayload>> action, bool keepSubscriberReferenceAlive)
		{
			return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
		}

		public SubscriptionToken Subscribe(Action<EventContext<TPayload>> action, ThreadOption threadOption)
		{
			return Subscribe(action, threadOption, false);
		}

		public SubscriptionToken Subscribe(Action<EventContext<TPayload>> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
		{
			return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
		}

		public SubscriptionToken Subscribe(Action<EventContext<TPayload>> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive,
										   Predicate<TPayload> filter)
		{
			// wrap supplied filter so that the handler will not be called if the event handling is stopped
			var originalFilter = filter;
			// The filter runs for each subscriber just before its delivery, so once
			// HandledCompleted or NotHandledAbort is set, the remaining subscribers are skipped.
			filter = payload =>
				{
					// if handleStatus == HandledCompleted or NotHandledAbort, reject the payload so that this event handler and all subsequent event handlers will not be called
					// if handleStatus == HandledContinue or NotHandled, pass the payload to the filter
					var result = handleStatus == EventHandleStatus.HandledContinue || handleStatus == EventHandleStatus.NotHandled;
					if (originalFilter != null)
					{
						result &= originalFilter(payload);
					}
					return result;
				};

			var contextHandlerInvoker = new EventContextHandlerInvoker<TPayload>(action, this);
			handlers.Add(contextHandlerInvoker);
			// The base sees only the invoker's Invoke, not the action itself, which is why
			// Unsubscribe must look the action up in handlers.
			return base.Subscribe(contextHandlerInvoker.Invoke, threadOption, keepSubscriberReferenceAlive, filter);
		}

		public override SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive,
													Predicate<TPayload> filter)
		{
			var handlerInvoker = new HandlerInvoker<TPayload>(action, this);
			handlers.Add(handlerInvoker);
			return base.Subscribe(handlerInvoker.Invoke, threadOption, keepSubscriberReferenceAlive, filter);
		}

		public override void Unsubscribe(Action<TPayload> subscriber)
		{
			// Several invokers can wrap the same action, so every removed one is unregistered from
			// the base.
			var removedHandlers = handlers.RemoveWhere(subscriber);
			foreach (var removedHandler in removedHandlers)
			{
				base.Unsubscribe(removedHandler.Invoke);
			}
		}

		public void Unsubscribe(Action<EventContext<TPayload>> subscriber)
		{
			var removedHandlers = handlers.RemoveWhere(subscriber);
			foreach (var removedHandler in removedHandlers)
			{
				base.Unsubscribe(removedHandler.Invoke);
			}
		}
	}
}
