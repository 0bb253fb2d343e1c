/*
 * Declares the bus contract. Handlers can be given as delegates, as instances, or as types the bus
 * creates when it publishes, and publishing can be typed or untyped. IEventHandler<TEvent> is the
 * typed handler that every path comes down to.
 */
namespace CyroRex.Solari.EventBus;

public interface IEventBus
{
    /// <summary>
    /// Each Subscribe overload returns a disposable; in LocalEventBus, disposing it removes the
    /// subscriptions that this call created.
    /// </summary>
    IDisposable Subscribe<TEvent>(Func<TEvent, CancellationToken, Task> eventHandler)
        where TEvent : class;

    IDisposable Subscribe<TEvent, THandler>()
        where TEvent : class
        where THandler : IEventHandler<TEvent>;

    IDisposable SubscribeAll<THandler>()
        where THandler : IEventHandler;

    IDisposable Subscribe(Type eventType, IEventHandler eventHandler);

    IDisposable Subscribe(Type eventType, Type eventHandlerType);

    IDisposable SubscribeAll(Type eventHandlerType);

    void Unsubscribe<TEvent>(Func<TEvent, CancellationToken, Task> eventHandler)
        where TEvent : class;

    void Unsubscribe<TEvent>(IEventHandler<TEvent> eventHandler)
        where TEvent : class;

    void Unsubscribe(Type eventType, IEventHandler eventHandler);

    void UnsubscribeAll<TEvent>()
        where TEvent : class;

    void UnsubscribeAll(Type eventHandlerType);

    /// <summary>
    /// With onUnitOfWorkComplete true and a current unit of work, LocalEventBus queues the event on
    /// that unit instead of running the handlers now.
    /// </summary>
    Task PublishEventAsync(object @event, bool onUnitOfWorkComplete = true, CancellationToken cancellationToken = default);

    Task PublishEventAsync<TEvent>(TEvent @event, bool onUnitOfWorkComplete = true, CancellationToken cancellationToken = default);
}

public interface IEventHandler<TEvent> : IEventHandler
{
    Task HandleEventAsync(TEvent @event, CancellationToken cancellationToken = default);
}
