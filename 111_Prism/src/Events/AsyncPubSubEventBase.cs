/*
 * Defines the publish context shared by the asynchronous events. It carries the caller's
 * cancellation token to each subscriber and collects the tasks they return. Those tasks are
 * combined into the single task the publisher awaits.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public abstract class AsyncPubSubEventBase : EventBase
    {
        protected internal class AsyncPubSubEventPublishContext
        {
            private readonly List<Task> tasks;

            public AsyncPubSubEventPublishContext(CancellationToken cancellationToken)
            {
                this.CancellationToken = cancellationToken;
                this.tasks = new List<Task>();
            }

            public CancellationToken CancellationToken { get; }

            public Task GetPublisherTask()
            {
                // With no subscribers the list is empty and WhenAll returns an already-completed
                // task. If any subscriber task faults, the combined task faults too.
                return Task.WhenAll(tasks);
            }

            public void AddSubscriberTask(Task task)
            {
                tasks.Add(task);
            }
        }
    }
}
