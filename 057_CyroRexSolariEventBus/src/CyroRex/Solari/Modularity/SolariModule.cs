using Microsoft.Extensions.DependencyInjection;

namespace CyroRex.Solari.Modularity;

/// <summary>
/// A module of an application: it adds its services in three passes, before, during and after
/// the ConfigureServices pass of all modules.
/// </summary>
public abstract class SolariModule
{
    public virtual void PreConfigureServices(ServiceConfigurationContext context)
    {
    }

    public virtual void ConfigureServices(ServiceConfigurationContext context)
    {
    }

    public virtual void PostConfigureServices(ServiceConfigurationContext context)
    {
    }
}

/// <summary>
/// What a module configures: the service collection of the application.
/// </summary>
public class ServiceConfigurationContext
{
    public ServiceConfigurationContext(IServiceCollection services)
    {
        Services = services ?? throw new ArgumentNullException(nameof(services));
    }

    public IServiceCollection Services { get; }
}

/// <summary>
/// Names the modules a module depends on; they are configured first.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class DependsOnAttribute : Attribute
{
    public DependsOnAttribute(params Type[] dependedTypes)
    {
        DependedTypes = dependedTypes ?? Type.EmptyTypes;
    }

    public Type[] DependedTypes { get; }
}
