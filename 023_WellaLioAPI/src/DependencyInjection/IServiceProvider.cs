/*
 * Typed service accessor whose GetService is annotated never to return null.
 */
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.API.DependencyInjection;

public interface IServiceProvider<TService>
{
    [return: NotNull]
    TService GetService();
}
