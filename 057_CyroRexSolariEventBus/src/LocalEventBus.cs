/*
 * An in-process event bus. It keeps a lock-guarded set of subscriptions, each tying an event type
 * either to a handler instance or to a handler type. Configured handler types are subscribed at
 * construction. On publish, the bus either queues the event on the current unit of work or opens a
 * DI scope. It then resolves the subscribed handlers plus the IEventHandler<TEvent> services
 * registered in the container, and runs them in order through EventHandlerInvoker. The disposables
 * returned by Subscribe remove subscriptions through the same filtered Unsubscribe.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using CyroRex.Solari.Collections;
using CyroRex.Solari.Reflection.Helpers;
using CyroRex.Solari.Uow;

namespace CyroRex.Solari.EventBus;

internal class LocalEventBus : IEventBus
{
    public LocalEventBus(
        IOptions<LocalEventBusOptions> options,
        IServiceScopeFactory serviceScopeFactory,
        IUnitOfWorkManager unitOfWorkManager)
    {
        this.ServiceScopeFactory = serviceScopeFactory;
        this.UnitOfWorkManager = unitOfWorkManager;
        // The set must exist before the configured handler types are subscribed on the next line.
        this.Subscriptions = new HashSet<LocalEventBusSubscription>();

        this.Subscribe(options.Value.Handlers);
    }

    protected IServiceScopeFactory ServiceScopeFactory { get; }

    protected IUnitOfWorkManager UnitOfWorkManager { get; }

    /// <summary>
    /// Every subscribe, unsubscribe and publish path locks on this set. Because it is a set, adding
    /// a subscription equal to one already present is ignored.
    /// </summary>
    protected ISet<LocalEventBusSubscription> Subscriptions { get; }

    public IDisposable Subscribe<TEvent>(Func<TEvent, CancellationToken, Task> handler)
        where TEvent : class
    {
        var eventHandler = new DelegateEventHandler<TEvent>(handler);

        var subscription = LocalEventBusSubscription.From(eventHandler);

        lock (this.Subscriptions)
        {
            this.Subscriptions.Add(subscription);
        }

        return this.GetUnsubscription(subscription);
    }

    public IDisposable Subscribe<TEvent, THandler>()
        where TEvent : class
        where THandler : IEventHandler<TEvent>
    {
        var subscription = LocalEventBusSubscription.From<TEvent, THandler>();

        lock (this.Subscriptions)
        {
            this.Subscriptions.Add(subscription);
        }

        return this.GetUnsubscription(subscription);
    }

    public IDisposable Subscribe(Type eventType, IEventHandler handler)
    {
        Guard.IsNotNull(eventType, nameof(eventType));

        if (eventType.IsClass == false)
            throw new ArgumentException("Type does not represent a class.");

        var subscription = LocalEventBusSubscription.From(eventType, handler);

        lock (this.Subscriptions)
        {
            this.Subscriptions.Add(subscription);
        }

        return this.GetUnsubscription(subscription);
    }

    /// <summary>
    /// eventHandlerType serves as the service type, and only its interfaces closed over eventType
    /// are kept. The disposer removes exactly the objects created here, matched by reference.
    /// </summary>
    public IDisposable Subscribe(Type eventType, Type eventHandlerType)
    {
        if (eventType.IsClass == false)
            throw new ArgumentException("Type does not represent a class.");

        var subscriptions = this.SubscribeAll(eventHandlerType, eventType);

        return this.GetUnsubscription(i => subscriptions.Contains(i, ReferenceEqualityComparer.Instance));
    }

    public IDisposable SubscribeAll<THandler>()
        where THandler : IEventHandler
    {
        return this.SubscribeAll(typeof(THandler));
    }

    public IDisposable SubscribeAll(Type eventHandlerType)
    {
        var subscriptions = this.SubscribeAll(eventHandlerType, eventType: null);

        return this.GetUnsubscription(i => subscriptions.Contains(i, ReferenceEqualityComparer.Instance));
    }

    private IDisposable GetUnsubscription(LocalEventBusSubscription subscription)
    {
        return new DisposeAction(() => this.Unsubscribe(i => ReferenceEquals(i, subscription)));
    }

    private IDisposable GetUnsubscription(Func<LocalEventBusSubscription, bool> filter)
    {
        return new DisposeAction(() => this.Unsubscribe(filter));
    }

    /// <summary>
    /// The loop walks a ToList snapshot because removing items from a HashSet while enumerating it
    /// would throw.
    /// </summary>
    private void Unsubscribe(Func<LocalEventBusSubscription, bool> filter)
    {
        Guard.IsNotNull(filter, nameof(filter));

        lock (this.Subscriptions)
        {
            foreach (var subscription in this.Subscriptions.ToList())
            {
                if (filter(subscription))
                {
                    this.Subscriptions.Remove(subscription);
                }
            }
        }
    }

    private void Subscribe(ITypeList eventHandlerTypes)
    {
        foreach (var eventHandlerType in eventHandlerTypes)
        {
            this.SubscribeAll(eventHandlerType);
        }
    }

    /// <summary>
    /// Subscriptions are built outside the lock and added under a single lock. A null eventType
    /// keeps every IEventHandler&lt;&gt; the service type implements. The returned list holds the
    /// new objects even when the set ignored the Add because an equal entry was already there.
    /// </summary>
    private IReadOnlyList<LocalEventBusSubscription> SubscribeAll(Type? serviceType, Type? eventType)
    {
        var subscriptions = new List<LocalEventBusSubscription>();

        foreach (EventHandlerTypeInfo handlerTypeInfo in GetEventHandlerTypes(serviceType, eventType))
        {
            // An interface service type is neither a class nor a value type, so it yields no
            // subscriptions.
            if (serviceType is not null &&
                serviceType.IsClass == false &&
                serviceType.IsValueType == false)
            {
                continue;
            }

            var subscription = LocalEventBusSubscription.From(handlerTypeInfo);
            subscriptions.Add(subscription);
        }

        lock (this.Subscriptions)
        {
            foreach (var subscription in subscriptions)
            {
                this.Subscriptions.Add(subscription);
            }
        }

        return subscriptions;
    }

    public void Unsubscribe<TEvent>(Func<TEvent, CancellationToken, Task> eventHandler)
        where TEvent : class
    {
        var eventType = typeof(TEvent);

        // Delegate equality compares method and target, so passing the delegate that was
        // subscribed removes the subscription of its wrapper.
        this.Unsubscribe(i => i.EventType == eventType &&
            i.EventHandler is DelegateEventHandler<TEvent> delegateHandler &&
            delegateHandler.InnerHandler == eventHandler);
    }

    public void Unsubscribe<TEvent>(IEventHandler<TEvent> eventHandler)
        where TEvent : class
    {
        var eventType = typeof(TEvent);

        // The stored instance is compared by reference, so type-based subscriptions, whose
        // EventHandler is null, never match here.
        this.Unsubscribe(i => i.EventType == eventType &&
            i.EventHandler == eventHandler);
    }

    public void Unsubscribe(Type eventType, IEventHandler eventHandler)
    {
        Guard.IsNotNull(eventHandler, nameof(eventHandler));

        // Matching is by the handler's runtime type against ServiceType. For that event, this
        // removes every subscription of that type, instance-based and type-based alike, not only
        // this instance.
        var eventHandlerType = eventHandler.GetType();

        this.Unsubscribe(i => i.EventType == eventType &&
            i.ServiceType == eventHandlerType);
    }

    public void UnsubscribeAll<TEvent>()
        where TEvent : class
    {
        var eventType = typeof(TEvent);

        this.Unsubscribe(i => i.EventType == eventType);
    }

    public void UnsubscribeAll(Type eventHandlerType)
    {
        this.Unsubscribe(i => i.ServiceType == eventHandlerType);
    }

    /// <summary>
    /// For example, a class implementing IEventHandler&lt;A&gt; and IEventHandler&lt;B&gt; yields
    /// two entries with a null eventType, and only the A entry when eventType is A.
    /// </summary>
    private static IEnumerable<EventHandlerTypeInfo> GetEventHandlerTypes(Type? eventHandlerType, Type? eventType = null)
    {
        var eventHandlerTypes = ReflectionHelper.ImplementsOpenGenericType(eventHandlerType!, typeof(IEventHandler<>));

        if (eventHandlerTypes.Count == 0)
            yield break;

        foreach (ReflectionHelper.GenericTypeInfo eventHandlerTypeInfo in eventHandlerTypes)
        {
            var actualEventType = eventHandlerTypeInfo.GenericTypeArguments.Single();

            if (eventType is not null && eventType != actualEventType)
                continue;

            yield return new(
                actualEventType,
                eventHandlerTypeInfo.GenericType,
                eventHandlerType!);
        }
    }

    public async Task PublishEventAsync(object @event, bool onUnitOfWorkComplete = true,
        CancellationToken cancellationToken = default)
    {
        Guard.IsNotNull(@event, "@event");

        // The event is recorded on the unit of work and this method returns without running any
        // handler.
        if (onUnitOfWorkComplete && UnitOfWorkManager.Current is not null)
        {
            this.AddToUnitOfWork(UnitOfWorkManager.Current,
                new UnitOfWorkEventRecord(@event));

            return;
        }

        // The scope lives until every handler has finished, so handlers resolved from it stay
        // valid for the whole run.
        using var scope = this.ServiceScopeFactory.CreateScope();
        var eventType = @event.GetType();
        var eventHandlerType = typeof(IEventHandler<>).MakeGenericType(eventType);
        var eventHandlers = GetSubscribedEventHandlers(scope.ServiceProvider, eventType);
        var containerEventHandlers = scope.ServiceProvider.GetServices(eventHandlerType).Cast<IEventHandler>();
        // Subscribed handlers come first and container handlers after them. ToList runs the locked
        // iterator to the end, so the lock is released before any handler runs.
        var allEventHandlers = eventHandlers.Concat(containerEventHandlers).ToList();

        if (allEventHandlers.Count == 0)
            return;

        // Create is needed here because the event type is only known at runtime.
        var eventHandlerInvoker = EventHandlerInvoker.Create(eventType, allEventHandlers);
        await eventHandlerInvoker.HandleEventAsync(@event, cancellationToken).ConfigureAwait(false);
    }

    public async Task PublishEventAsync<TEvent>(TEvent @event, bool onUnitOfWorkComplete = true,
        CancellationToken cancellationToken = default)
    {
        Guard.IsNotNull(@event, "@event");

        if (onUnitOfWorkComplete && UnitOfWorkManager.Current is not null)
        {
            this.AddToUnitOfWork(UnitOfWorkManager.Current, new UnitOfWorkEventRecord(@event));
            return;
        }

        using var scope = this.ServiceScopeFactory.CreateScope();
        // Matching uses typeof(TEvent), the declared type, not the runtime type. A derived event
        // passed as its base type therefore reaches only the base type's handlers.
        var eventHandlers = this.GetSubscribedEventHandlers<TEvent>(scope.ServiceProvider);
        var containerEventHandlers = scope.ServiceProvider.GetServices<IEventHandler<TEvent>>();
        var allEventHandlers = eventHandlers.Concat(containerEventHandlers).ToList();

        if (allEventHandlers.Count == 0)
            return;

        var eventHandlerInvoker = new EventHandlerInvoker<TEvent>(allEventHandlers);
        await eventHandlerInvoker.HandleEventAsync(@event, cancellationToken).ConfigureAwait(false);
    }

    protected void AddToUnitOfWork(IUnitOfWork unitOfWork, UnitOfWorkEventRecord eventRecord)
    {
        unitOfWork.AddOrReplaceEvent(eventRecord);
    }

    private IEnumerable<IEventHandler> GetSubscribedEventHandlerTypes(
        Type eventType,
        IServiceProvider serviceProvider)
    {
        // The lock is taken on the first MoveNext and held until enumeration ends. Instance
        // subscriptions yield their stored handler; type-based ones are fetched from the scope's
        // provider or constructed with injected dependencies.
        lock (this.Subscriptions)
        {
            foreach (LocalEventBusSubscription subscription in
                this.Subscriptions.Where(i => i.EventType == eventType))
            {
                if (subscription.EventHandler is not null)
                    yield return subscription.EventHandler;
                else
                    yield return (IEventHandler)ActivatorUtilities.GetServiceOrCreateInstance(serviceProvider, subscription.ServiceType);
            }
        }
    }

    private IEnumerable<IEventHandler> GetSubscribedEventHandlers(IServiceProvider serviceProvider, Type eventType)
    {
        return this.GetSubscribedEventHandlerTypes(eventType, serviceProvider);
    }

    private IEnumerable<IEventHandler<TEvent>> GetSubscribedEventHandlers<TEvent>(IServiceProvider serviceProvider)
    {
        // The cast is lazy, so it fails only when an incompatible handler is enumerated.
        return this.GetSubscribedEventHandlerTypes(typeof(TEvent), serviceProvider)
            .Cast<IEventHandler<TEvent>>();
    }
}
