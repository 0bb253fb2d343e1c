/*
 * Resolves the type named by an IType token from the service provider, or builds it with injected
 * constructor arguments when no service is registered, and casts the result to T in the generic
 * form.
 */
using Microsoft.Extensions.DependencyInjection;

namespace WellaLio;

public static class ITypeExtensions
{
    public static T GetOrCreateInstance<T>(this IType<T> token, IServiceProvider services)
    {
        return (T)ActivatorUtilities.GetServiceOrCreateInstance(services, token.ToType());
    }

    public static object GetOrCreateInstance(this IType<object> self, IServiceProvider services)
    {
        return ActivatorUtilities.GetServiceOrCreateInstance(services, self.ToType());
    }
}
