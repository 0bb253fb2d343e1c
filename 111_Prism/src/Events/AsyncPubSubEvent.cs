/*
 * Provides an event carrying a typed payload to asynchronous subscribers that also receive a
 * cancellation token. Subscribe wraps each handler in a private subscription registered through
 * the base class. PublishAsync passes a new context and the payload to the base publish routine.
 * Each subscription's strategy then invokes its handler and records the returned task in that
 * context. The task returned to the publisher completes when all recorded tasks do.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public abstract class AsyncPubSubEvent<TPayload> : AsyncPubSubEventBase
    {
        public SubscriptionToken Subscribe(Func<TPayload, CancellationToken, Task> asyncHandler)
        {
            var subscription = new AsyncSubscription(asyncHandler);
            return InternalSubscribe(subscription);
        }

        public Task PublishAsync(TPayload payload, CancellationToken cancellationToken = default)
        {
            var context = new AsyncPubSubEventPublishContext(cancellationToken);

            InternalPublish(context, payload);

            return context.GetPublisherTask();
        }

        private class AsyncSubscription : IEventSubscription
        {
            private readonly Func<TPayload, CancellationToken, Task> asyncHandler;

            public AsyncSubscription(Func<TPayload, CancellationToken, Task> asyncHandler)
            {
                this.asyncHandler = asyncHandler ?? throw new ArgumentNullException(nameof(asyncHandler));
            }

            public SubscriptionToken SubscriptionToken { get; set; }

            public Action<object[]> GetExecutionStrategy()
            {
                return ExecutionStrategy;
            }

            /// <summary>
            /// This expects the context in the first argument and the payload in the second,
            /// matching the order PublishAsync passes them.
            /// </summary>
            public void ExecutionStrategy(params object[] args)
            {
                if (args.Length == 0)
                {
                    return;
                }

                var context = args[0] as AsyncPubSubEventPublishContext;

                if (context is null)
                {
                    return;
                }

                // A null payload fails this type pattern, as does one of another type, so
                // publishing null for a reference-type payload runs no handler.
                if (!(args[1] is TPayload payload))
                {
                    return;
                }

                var task = asyncHandler.Invoke(payload, context.CancellationToken);

                context.AddSubscriberTask(task);
            }
        }
    }
}
