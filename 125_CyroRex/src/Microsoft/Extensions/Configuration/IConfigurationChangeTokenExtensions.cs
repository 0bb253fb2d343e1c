using System;
using Microsoft.Extensions.Primitives;

namespace Microsoft.Extensions.Configuration;

static class IConfigurationChangeTokenExtensions
{
    /// <summary>
    /// Calls the callback each time the configuration reloads, until the returned registration is
    /// disposed.
    /// </summary>
    public static IDisposable OnChange(this IConfiguration configuration, Action changeCallback)
    {
        if (configuration is null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }

        return ChangeToken.OnChange(configuration.GetReloadToken, changeCallback);
    }
}
