/*
 * Typed service lookup whose result the NotNull attribute declares is never null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.API.DependencyInjection
{
    public interface IServiceProvider<TService>
    {
        [return: NotNull]
        TService GetService();
    }
}
