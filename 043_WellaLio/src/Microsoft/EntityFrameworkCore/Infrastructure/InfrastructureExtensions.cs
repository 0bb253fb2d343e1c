/*
 * Builds a TService through ActivatorUtilities, filling its constructor from the EF Core internal
 * service provider, so the type need not be registered there.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Microsoft.EntityFrameworkCore.Infrastructure
{
    internal static class InfrastructureExtensions
    {
        public static TService CreateService<TService>(this IInfrastructure<IServiceProvider> accessor)
        {
            return ActivatorUtilities.CreateInstance<TService>(accessor.Instance);
        }
    }
}
