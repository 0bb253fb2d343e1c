// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Prism.Events
{
    /// <summary>The thread on which a subscriber is called.</summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>A subscription kept by an event: gives the action to run on publish, or null once its subscriber is gone.</summary>
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }

    /// <summary>Identifies a subscription; disposing it unsubscribes.</summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid token = Guid.NewGuid();
        private Action<SubscriptionToken> unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            this.unsubscribeAction = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other) => other != null && token == other.token;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => token.GetHashCode();

        public void Dispose()
        {
            unsubscribeAction?.Invoke(this);
            unsubscribeAction = null;
        }
    }

    /// <summary>Holds the subscriptions of one event and calls them on publish.</summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected ICollection<IEventSubscription> Subscriptions => subscriptions;

        protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            if (eventSubscription == null)
                throw new ArgumentNullException(nameof(eventSubscription));
            eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
            lock (subscriptions)
                subscriptions.Add(eventSubscription);
            return eventSubscription.SubscriptionToken;
        }

        protected virtual void InternalPublish(params object[] arguments)
        {
            foreach (var executionStrategy in PruneAndReturnStrategies())
                executionStrategy(arguments);
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                var subscription = subscriptions.FirstOrDefault(s => s.SubscriptionToken == token);
                if (subscription != null)
                    subscriptions.Remove(subscription);
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (subscriptions)
                return subscriptions.Any(s => s.SubscriptionToken == token);
        }

        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            var strategies = new List<Action<object[]>>();
            lock (subscriptions)
            {
                for (var i = subscriptions.Count - 1; i >= 0; i--)
                {
                    var strategy = subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                        subscriptions.RemoveAt(i);
                    else
                        strategies.Insert(0, strategy);
                }
            }
            return strategies;
        }
    }
}
