/*
 * Holds extension options keyed by name with ordinal comparison, so "Foo" and "foo" are different
 * keys. Find returns null for an unknown name instead of throwing. The generic Find also returns
 * null when the entry has a different options type. Set replaces every entry with the other
 * dictionary's, sharing its option objects, whereas DeepClone copies each value.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Configuration;

public sealed class ApiExtensionsConfiguration : Dictionary<string, ApiExtensionOptions>, IDeepCloneable<ApiExtensionsConfiguration>
{
    public ApiExtensionsConfiguration() : base(StringComparer.Ordinal)
    {
    }

    /// <summary>
    /// A null name throws from TryGetValue, as Dictionary rejects null keys.
    /// </summary>
    public ApiExtensionOptions? Find(string name)
    {
        if (TryGetValue(name, out var options))
            return options;

        return null;
    }

    public TOptions? Find<TOptions>(string name) where TOptions : ApiExtensionOptions => Find(name) as TOptions;

    internal void Set(ApiExtensionsConfiguration configuration)
    {
        Guard.IsNotNull(configuration);

        // Clearing first means Set(this) enumerates an already empty dictionary and leaves it
        // empty.
        Clear();
        foreach (var pair in configuration)
            Add(pair.Key, pair.Value);
    }

    public ApiExtensionsConfiguration DeepClone()
    {
        var clone = new ApiExtensionsConfiguration();

        foreach (var pair in this)
            clone.Add(pair.Key, pair.Value.DeepClone());

        return clone;
    }

    object IDeepCloneable.DeepClone() => DeepClone();
}
