using Microsoft.Extensions.DependencyInjection;

namespace CyroRex.Solari.DependencyInjection;

/// <summary>
/// Marks a class to be registered as a transient service.
/// </summary>
public interface ITransientDependency
{
}

/// <summary>
/// How a class is registered: its lifetime, whether only when not registered yet, and whether it
/// replaces the registrations of its services.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DependencyAttribute : Attribute
{
    public ServiceLifetime? Lifetime { get; set; }

    public bool TryRegister { get; set; }

    public bool ReplaceServices { get; set; }
}

/// <summary>
/// Actions to run for each service registered from now on.
/// </summary>
public static class ServiceCollectionRegistrationActionExtensions
{
    public static void OnRegistered(this IServiceCollection services, Action<ServiceDescriptor> registrationAction)
    {
        if (services == null) throw new ArgumentNullException(nameof(services));
        if (registrationAction == null) throw new ArgumentNullException(nameof(registrationAction));

        GetRegistrationActionList(services).Add(registrationAction);
    }

    /// <summary>
    /// The actions given to OnRegistered, kept in the collection itself so that one list serves
    /// all modules.
    /// </summary>
    public static ServiceRegistrationActionList GetRegistrationActionList(this IServiceCollection services)
    {
        var actions = (ServiceRegistrationActionList?)services
            .FirstOrDefault(i => i.ServiceType == typeof(ServiceRegistrationActionList))?.ImplementationInstance;

        if (actions == null)
        {
            actions = new ServiceRegistrationActionList();
            services.AddSingleton(actions);
        }

        return actions;
    }
}

public class ServiceRegistrationActionList : List<Action<ServiceDescriptor>>
{
}
