/*
 * Provides a payload-free event whose subscribers are asynchronous handlers that take a
 * cancellation token. Subscribe wraps a handler in a private subscription and registers it through
 * the base class. PublishAsync builds a context holding the token and hands it to the base publish
 * routine, whose subscriber strategies add their tasks to it. It then returns one task covering
 * those tasks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public abstract class AsyncPubSubEvent : AsyncPubSubEventBase
    {
        public SubscriptionToken Subscribe(Func<CancellationToken, Task> asyncHandler)
        {
            var subscription = new AsyncSubscription(asyncHandler);
            return InternalSubscribe(subscription);
        }

        public Task PublishAsync(CancellationToken cancellationToken)
        {
            var context = new AsyncPubSubEventPublishContext(cancellationToken);

            InternalPublish(context);

            // Task.WhenAll copies the list when called, so only subscriber tasks added before this
            // point are awaited.
            return context.GetPublisherTask();
        }

        private class AsyncSubscription : IEventSubscription
        {
            private readonly Func<CancellationToken, Task> asyncHandler;

            public AsyncSubscription(Func<CancellationToken, Task> asyncHandler)
            {
                this.asyncHandler = asyncHandler ?? throw new ArgumentNullException(nameof(asyncHandler));
            }

            public SubscriptionToken SubscriptionToken { get; set; }

            public Action<object[]> GetExecutionStrategy()
            {
                return ExecutionStrategy;
            }

            public void ExecutionStrategy(params object[] args)
            {
                // If there are no arguments, or the first is not a publish context, the handler is
                // skipped without error.
                if (args.Length == 0)
                {
                    return;
                }

                var context = args[0] as AsyncPubSubEventPublishContext;

                if (context is null)
                {
                    return;
                }

                var task = asyncHandler.Invoke(context.CancellationToken);

                context.AddSubscriberTask(task);
            }
        }
    }
}
