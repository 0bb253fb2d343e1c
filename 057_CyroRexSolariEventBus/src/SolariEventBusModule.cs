/*
 * Registers LocalEventBus as the singleton IEventBus and collects self-registered, non-keyed
 * IEventHandler<> implementations into LocalEventBusOptions.Handlers. It does this both for
 * registrations already present and, through OnRegistered, for later ones. The bus then subscribes
 * these types when it is constructed.
 */
using Microsoft.Extensions.DependencyInjection;
using CyroRex.Solari.Collections;
using CyroRex.Solari.DependencyInjection;
using CyroRex.Solari.Modularity;
using CyroRex.Solari.Reflection.Helpers;
using CyroRex.Solari.Uow;

namespace CyroRex.Solari.EventBus;

[DependsOn(typeof(SolariUnitOfWorkModule))]
public sealed class SolariEventBusModule : SolariModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddSingleton<IEventBus, LocalEventBus>();

        AddEventHandlers(context.Services);
    }

    private static void AddEventHandlers(IServiceCollection services)
    {
        var localHandlers = new TypeList();

        foreach (var serviceDescriptor in services)
        {
            if (TryGetEventHandler(serviceDescriptor, out var eventHandlerType))
            {
                localHandlers.Add(eventHandlerType);
            }
        }

        services.OnRegistered(serviceDescriptor =>
        {
            if (TryGetEventHandler(serviceDescriptor, out var eventHandlerType))
            {
                localHandlers.Add(eventHandlerType);
            }
        });

        // Options configuration runs when the options are first built, so by then the list also
        // holds types registered after this method.
        services.Configure<LocalEventBusOptions>(options =>
        {
            foreach (var handlerType in localHandlers)
            {
                options.Handlers.Add(handlerType);
            }
        });
    }

    private static bool TryGetEventHandler(ServiceDescriptor serviceDescriptor,
        [NotNullWhen(true)] out Type? eventHandlerType)
    {
        // Factory or instance registrations have a null ImplementationType. They therefore fail
        // the equality check before the null-forgiving use below is reached.
        if (!serviceDescriptor.IsKeyedService &&
            serviceDescriptor.ServiceType == serviceDescriptor.ImplementationType &&
            ReflectionHelper.IsAssignableToOpenGenericType(serviceDescriptor.ImplementationType!, typeof(IEventHandler<>)))
        {
            eventHandlerType = serviceDescriptor.ServiceType;
            return true;
        }

        eventHandlerType = null;
        return false;
    }
}
