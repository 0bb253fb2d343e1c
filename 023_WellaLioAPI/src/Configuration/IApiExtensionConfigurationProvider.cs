/*
 * Looks up an extension's options by extension name, returning a deferred object or null.
 */
using System.Diagnostics.CodeAnalysis;

using CyroRex.DeferredObject;

namespace WellaLio.API.Configuration;

public interface IApiExtensionConfigurationProvider
{
    IDeferredObject<ApiExtensionOptions>? FindConfiguration([NotNull] string extensionName);
}
