/*
 * Finds the interceptor of a requested type among those from the service provider and those listed
 * in the context options. The two sources are joined once into a list. A type with a registered
 * aggregator gets all of them merged by it, and any other type gets the first match.
 */
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

// ReSharper disable once CheckNamespace
namespace ConflictResolution;

internal sealed class InterceptorResolver
{
    private readonly IServiceProvider m_serviceProvider;
    private readonly IEnumerable<IInterceptor> m_interceptors;
    private readonly Dictionary<Type, IInterceptorAggregator> m_aggregators;
    private CoreOptionsExtension? m_coreOptionsExtension;
    private List<IInterceptor>? m_registeredInterceptors;

    public InterceptorResolver(
        IServiceProvider serviceProvider,
        IEnumerable<IInterceptor> interceptors,
        IEnumerable<IInterceptorAggregator> aggregators)
    {
        m_serviceProvider = serviceProvider;
        m_interceptors = interceptors;
        // ToDictionary throws if two aggregators report the same InterceptorType, so at most one
        // aggregator serves each type.
        m_aggregators = aggregators.ToDictionary(aggregator => aggregator.InterceptorType);
    }

    private IReadOnlyList<IInterceptor> RegisteredInterceptors
    {
        get
        {
            if (m_registeredInterceptors == null)
            {
                // Service-provider interceptors come first, so they win over option interceptors
                // when Resolve takes the first match.
                var registered = m_interceptors.ToList();
                var optionsInterceptors = CoreOptionsExtension?.Interceptors;
                if (optionsInterceptors != null)
                    registered.AddRange(optionsInterceptors);

                m_registeredInterceptors = registered;
            }

            return m_registeredInterceptors;
        }
    }

    private CoreOptionsExtension? CoreOptionsExtension
    {
        get
        {
            // Assumes IDbContextOptions is registered; with no CoreOptionsExtension the result is
            // null and the lookup repeats on the next access.
            return m_coreOptionsExtension ??=
                   m_serviceProvider.GetService<IDbContextOptions>()!
                                    .Extensions
                                    .OfType<CoreOptionsExtension>()
                                    .FirstOrDefault();
        }
    }

    public TInterceptor? Resolve<TInterceptor>()
        where TInterceptor : class, IInterceptor
    {
        // Several registered interceptors of one type are merged by that type's aggregator.
        if (m_aggregators.TryGetValue(typeof(TInterceptor), out var aggregator))
            return (TInterceptor?)aggregator.AggregateInterceptors(RegisteredInterceptors);

        return RegisteredInterceptors.OfType<TInterceptor>().FirstOrDefault();
    }
}
