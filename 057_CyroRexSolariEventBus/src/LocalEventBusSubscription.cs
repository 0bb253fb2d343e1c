/*
 * Describes one subscription as an event type, a closed handler interface, a service type and an
 * optional handler instance. The From factories fill these fields for a typed instance, an untyped
 * instance, a generic handler type, or reflected type info. Value equality over all four fields
 * lets a HashSet collapse duplicate subscriptions.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Solari.EventBus;

internal class LocalEventBusSubscription : IEquatable<LocalEventBusSubscription>
{
    public LocalEventBusSubscription(Type eventType, Type eventHandlerType, Type serviceType,
        IEventHandler? eventHandler)
    {
        this.EventType = eventType;
        this.EventHandlerType = eventHandlerType;
        this.ServiceType = serviceType;
        this.EventHandler = eventHandler;
    }

    public Type EventType { get; }

    public Type EventHandlerType { get; }

    public Type ServiceType { get; }

    /// <summary>
    /// This is null for type-based subscriptions, whose handler the bus resolves on each publish.
    /// </summary>
    public IEventHandler? EventHandler { get; }

    public static LocalEventBusSubscription From(EventHandlerTypeInfo eventHandlerTypeInfo)
    {
        return new(
            eventHandlerTypeInfo.EventType,
            eventHandlerTypeInfo.EventHandlerType,
            eventHandlerTypeInfo.ServiceType,
            eventHandler: null);
    }

    public static LocalEventBusSubscription From<TEvent>(IEventHandler<TEvent> eventHandler)
    {
        Guard.IsNotNull(eventHandler, nameof(eventHandler));

        // ServiceType records the instance's runtime type, which the type-based Unsubscribe
        // matches on.
        return new LocalEventBusSubscription(typeof(TEvent), typeof(IEventHandler<TEvent>),
            eventHandler.GetType(), eventHandler);
    }

    public static LocalEventBusSubscription From<TEvent, TEventHandler>()
        where TEventHandler : IEventHandler<TEvent>
    {
        return new LocalEventBusSubscription(typeof(TEvent), typeof(IEventHandler<TEvent>), typeof(TEventHandler), eventHandler: null);
    }

    public static LocalEventBusSubscription From(Type eventType, IEventHandler eventHandler)
    {
        Guard.IsNotNull(eventHandler, nameof(eventHandler));

        var eventHandlerInterface = typeof(IEventHandler<>).MakeGenericType(eventType);
        return new LocalEventBusSubscription(eventType, eventHandlerInterface,
            eventHandler.GetType(), eventHandler);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.EventType,
            this.EventHandlerType,
            this.ServiceType,
            this.EventHandler);
    }

    public override bool Equals(object? obj)
    {
        return Equals((LocalEventBusSubscription?)obj);
    }

    public bool Equals(LocalEventBusSubscription? other)
    {
        return Equals(this, other);
    }

    /// <summary>
    /// EventHandler is compared by reference. For example, two From&lt;TEvent, THandler&gt;()
    /// results are equal, while two DelegateEventHandler wrappers of the same delegate are
    /// different instances and so are not equal.
    /// </summary>
    public static bool Equals(LocalEventBusSubscription? left, LocalEventBusSubscription? right)
    {
        if (ReferenceEquals(left, right))
            return true;

        if (left is null || right is null)
            return false;

        return left.EventType == right.EventType &&
               left.EventHandlerType == right.EventHandlerType &&
               left.ServiceType == right.ServiceType &&
               left.EventHandler == right.EventHandler;
    }
}
