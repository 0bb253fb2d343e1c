/*
 * Looks up the options for one extension through the configuration manager and rejects a null or
 * empty name before delegating. The answer comes from the manager's cached DTO, so the first
 * lookup may load the configuration from storage. It returns null when no extension has that name.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Configuration;

internal class ApiExtensionConfigurationProvider : IApiExtensionConfigurationProvider
{
    public ApiExtensionConfigurationProvider(ApiConfigurationManager apiConfigurationManager)
    {
        Guard.IsNotNull(apiConfigurationManager);

        Configuration = apiConfigurationManager;
    }

    public ApiConfigurationManager Configuration { get; }

    public DeferredObject.IDeferredObject<ApiExtensionOptions>? FindConfiguration([NotNull] string extensionName)
    {
        if (string.IsNullOrEmpty(extensionName))
            throw new ArgumentException("Value can not be null or empty.", nameof(extensionName));

        return Configuration.FindExtension(extensionName);
    }
}
