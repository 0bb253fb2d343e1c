/*
 * A StringLocalizer<T> that creates its own ResourceManagerStringLocalizerFactory rooted at
 * resourcesPath instead of resolving one from the container, so the service's messages can be
 * looked up without localization services being registered.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CyroRex.Expose.Net.AspNetCore;

internal class DefaultStringLocalizer<T> : StringLocalizer<T>
{
    public DefaultStringLocalizer(string resourcesPath, [DisallowNull] ILoggerFactory loggerFactory)
        : base(CreateDefaultLocalizerFactory(resourcesPath, loggerFactory))
    {
    }

    private static ResourceManagerStringLocalizerFactory CreateDefaultLocalizerFactory(string resourcesPath, [DisallowNull] ILoggerFactory loggerFactory)
    {
        IOptions<LocalizationOptions> options = Options.Create(new LocalizationOptions
        {
            ResourcesPath = resourcesPath,
        });
        return new ResourceManagerStringLocalizerFactory(options, loggerFactory);
    }
}
