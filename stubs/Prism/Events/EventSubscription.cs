// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>A subscription without payload: runs the action on the chosen thread.</summary>
    internal sealed class EventSubscription : IEventSubscription
    {
        private readonly DelegateReference actionReference;
        private readonly ThreadOption threadOption;
        private readonly SynchronizationContext context;

        public EventSubscription(DelegateReference actionReference, ThreadOption threadOption, SynchronizationContext context)
        {
            this.actionReference = actionReference;
            this.threadOption = threadOption;
            this.context = context;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public DelegateReference Action => actionReference;

        public Action<object[]> GetExecutionStrategy()
        {
            var action = (Action)actionReference.Target;
            if (action == null)
                return null;
            return _ => EventSubscriptionDispatch.Run(threadOption, context, action);
        }
    }

    /// <summary>A subscription with payload and an optional filter: runs the action on the chosen thread.</summary>
    internal sealed class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly DelegateReference actionReference;
        private readonly DelegateReference filterReference;
        private readonly ThreadOption threadOption;
        private readonly SynchronizationContext context;

        public EventSubscription(DelegateReference actionReference, DelegateReference filterReference, ThreadOption threadOption, SynchronizationContext context)
        {
            this.actionReference = actionReference;
            this.filterReference = filterReference;
            this.threadOption = threadOption;
            this.context = context;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public DelegateReference Action => actionReference;

        public Action<object[]> GetExecutionStrategy()
        {
            var action = (Action<TPayload>)actionReference.Target;
            Predicate<TPayload> filter = null;
            if (filterReference != null)
            {
                filter = (Predicate<TPayload>)filterReference.Target;
                if (filter == null)
                    return null;
            }
            if (action == null)
                return null;
            return arguments =>
            {
                var payload = arguments != null && arguments.Length > 0 && arguments[0] != null ? (TPayload)arguments[0] : default;
                if (filter == null || filter(payload))
                    EventSubscriptionDispatch.Run(threadOption, context, () => action(payload));
            };
        }
    }

    internal static class EventSubscriptionDispatch
    {
        public static void Run(ThreadOption threadOption, SynchronizationContext context, Action action)
        {
            switch (threadOption)
            {
                case ThreadOption.UIThread:
                    // This stub throws for a missing context only when a UIThread subscriber is
                    // published to, while Prism throws already in Subscribe.
                    if (context == null)
                        throw new InvalidOperationException("To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");
                    context.Post(_ => action(), null);
                    break;
                case ThreadOption.BackgroundThread:
                    Task.Run(action);
                    break;
                default:
                    action();
                    break;
            }
        }
    }
}
