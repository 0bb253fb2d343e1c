/*
 * Runs a list of handlers for one event in sequence. Callers who only know the event type at
 * runtime use the non-generic base and its Create factory, which builds the closed
 * EventHandlerInvoker<TEvent> by reflection. The object-typed HandleEventAsync casts the event and
 * forwards it to the typed loop.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Solari.EventBus;

public abstract class EventHandlerInvoker
{
    /// <summary>
    /// Passes the untyped handler sequence, which binds to the constructor taking
    /// IEnumerable&lt;IEventHandler&gt;. That constructor casts each handler lazily.
    /// </summary>
    public static EventHandlerInvoker Create(Type eventType, IEnumerable<IEventHandler> eventHandlers)
    {
        var handlerType = typeof(EventHandlerInvoker<>).MakeGenericType(eventType);
        var args = new object?[] { eventHandlers };

        return (EventHandlerInvoker)Activator.CreateInstance(handlerType, args)!;
    }

    public abstract Task HandleEventAsync(object @event, CancellationToken cancellationToken = default);
}

public sealed class EventHandlerInvoker<TEvent> : EventHandlerInvoker, IEventHandler<TEvent>
{
    private readonly IEnumerable<IEventHandler<TEvent>> _eventHandlers;

    public EventHandlerInvoker(IEnumerable<IEventHandler> eventHandlers)
        : this(Cast(eventHandlers))
    {
    }

    public EventHandlerInvoker(IEnumerable<IEventHandler<TEvent>> eventHandlers)
    {
        if (eventHandlers is null)
            throw new ArgumentNullException(nameof(eventHandlers));

        _eventHandlers = eventHandlers;
    }

    private static IEnumerable<IEventHandler<TEvent>> Cast(IEnumerable<IEventHandler> eventHandlers)
    {
        if (eventHandlers is null)
            throw new ArgumentNullException(nameof(eventHandlers));

        // The cast is deferred, so a handler that does not implement IEventHandler<TEvent> only
        // throws when the loop reaches it.
        return eventHandlers.Cast<IEventHandler<TEvent>>();
    }

    public override Task HandleEventAsync(object @event, CancellationToken cancellationToken = default)
    {
        return this.HandleEventAsync((TEvent)@event, cancellationToken);
    }

    /// <summary>
    /// Each handler is awaited before the next one starts, so an exception stops the remaining
    /// handlers.
    /// </summary>
    public async Task HandleEventAsync(TEvent @event, CancellationToken cancellationToken = default)
    {
        foreach (var eventHandler in _eventHandlers)
        {
            await eventHandler.HandleEventAsync(@event, cancellationToken).ConfigureAwait(false);
        }
    }
}
