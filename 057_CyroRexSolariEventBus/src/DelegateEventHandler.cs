/*
 * Adapts a delegate that takes an event and a cancellation token to IEventHandler<TEvent>, and
 * keeps the delegate in InnerHandler so it can be matched on unsubscribe.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Solari.EventBus;

internal sealed class DelegateEventHandler<TEvent> : IEventHandler<TEvent>
{
    public DelegateEventHandler(Func<TEvent, CancellationToken, Task> handler)
    {
        Guard.IsNotNull(handler, nameof(handler));

        this.InnerHandler = handler;
    }

    public Func<TEvent, CancellationToken, Task> InnerHandler { get; }

    public Task HandleEventAsync(TEvent @event, CancellationToken cancellationToken = default)
    {
        return this.InnerHandler(@event, cancellationToken);
    }
}
