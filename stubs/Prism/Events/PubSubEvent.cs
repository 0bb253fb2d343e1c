// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;
using System.Linq;

namespace Prism.Events
{
    /// <summary>An event without payload.</summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            // A UIThread subscription is accepted here even when SynchronizationContext is null,
            // while Prism throws InvalidOperationException at this point.
            return InternalSubscribe(new EventSubscription(new DelegateReference(action, keepSubscriberReferenceAlive), threadOption, SynchronizationContext));
        }

        public virtual void Publish() => InternalPublish();

        public virtual void Unsubscribe(Action subscriber)
        {
            lock (Subscriptions)
            {
                var subscription = Subscriptions.OfType<EventSubscription>().FirstOrDefault(s => s.Action.TargetEquals(subscriber));
                if (subscription != null)
                    Subscriptions.Remove(subscription);
            }
        }
    }

    /// <summary>An event with a payload of type TPayload.</summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            var filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            // This stub has no context check for UIThread here, while Prism throws at subscribe
            // time.
            return InternalSubscribe(new EventSubscription<TPayload>(actionReference, filterReference, threadOption, SynchronizationContext));
        }

        public virtual void Publish(TPayload payload) => InternalPublish(payload);

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                var subscription = Subscriptions.OfType<EventSubscription<TPayload>>().FirstOrDefault(s => s.Action.TargetEquals(subscriber));
                if (subscription != null)
                    Subscriptions.Remove(subscription);
            }
        }
    }
}
