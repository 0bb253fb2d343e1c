/*
 * Maps extension names to deferred options as stored in the configuration DTO. Unlike
 * ApiExtensionsConfiguration, it uses the default key comparer. Find returns null for an unknown
 * name. DeepClone copies every entry and keeps a null value as null instead of failing.
 */
using System.Text.Json.Serialization;
using CyroRex.DeferredObject;

namespace WellaLio.API.Configuration;

public sealed class ApiExtensionsConfigurationDto : Dictionary<string, IDeferredObject<ApiExtensionOptions>>, IDeepCloneable<ApiExtensionsConfigurationDto>
{
    public IDeferredObject<ApiExtensionOptions>? Find(string name)
    {
        if (TryGetValue(name, out var options))
            return options;

        return null;
    }

    public ApiExtensionsConfigurationDto DeepClone()
    {
        var clone = new ApiExtensionsConfigurationDto();

        foreach (var pair in this)
            clone.Add(pair.Key, pair.Value?.DeepClone());

        return clone;
    }

    object IDeepCloneable.DeepClone() => DeepClone();
}
