/*
 * Registers ExposeClient as a singleton together with its options. TryAddSingleton keeps any
 * existing ExposeClient registration. The options are added on every call, and each configure
 * delegate passed in joins those run when the options are built.
 */
using System.ComponentModel;

using Microsoft.Extensions.DependencyInjection.Extensions;

using CyroRex.Expose.Net;

namespace Microsoft.Extensions.DependencyInjection;

[EditorBrowsable(EditorBrowsableState.Never)]
public static class CyroRexExposeNetHttpApiClientServiceCollectionExtensions
{
    public static void AddExposeClient(this IServiceCollection self, Action<ExposeClientOptions>? configure = null)
    {
        self.TryAddSingleton<ExposeClient>();
        var optionsBuilder = self.AddOptions<ExposeClientOptions>();
        if (configure is not null)
        {
            optionsBuilder.Configure(configure);
        }
    }
}
