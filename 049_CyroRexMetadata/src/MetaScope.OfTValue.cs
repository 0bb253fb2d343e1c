/*
 * Wraps a MetaDataScope and forwards every member to it, so wrappers built from one another share
 * the same scope and root data. GetScope and GetChildren return the underlying MetaDataScope
 * objects rather than new wrappers, and subclasses can override GetScope.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Metadata;

internal class MetaScope<TValue> : IMetaScope<TValue>
    where TValue : struct, IMetaValue
{
    /// <summary>
    /// Shares the other wrapper's Data instead of copying it.
    /// </summary>
    internal MetaScope(MetaScope<TValue> scope)
    {
        Data = scope.Data;
    }

    internal MetaScope(MetaDataScope<TValue> data)
    {
        Data = data;
    }

    /// <summary>
    /// Builds a fresh scope view over root at path; the path need not exist yet.
    /// </summary>
    internal MetaScope(MetaData<TValue> root, string path)
    {
        Data = new(root, path);
    }

    internal MetaDataScope<TValue> Data { get; }

    public TValue? this[string key]
    {
        get => Data[key];
        [param: DisallowNull] set => Data[key] = value;
    }

    public string Key => Data.Key;

    public string Path => Data.Path;

    public TValue? Value => Data.Value;

    public virtual MetaDataScope<TValue> GetScope(string key)
    {
        return Data.GetScope(key);
    }

    public IEnumerable<IMetaScope<TValue>> GetChildren()
    {
        return Data.GetChildren();
    }

    public IDictionary<string, TValue> ToDictionary()
    {
        return Data.ToDictionary();
    }

    IReadOnlyMetaScope<TValue> IReadOnlyMeta<TValue>.GetScope(string key)
    {
        return GetScope(key);
    }

    IEnumerable<IReadOnlyMetaScope<TValue>> IReadOnlyMeta<TValue>.GetChildren()
    {
        return GetChildren();
    }
}
