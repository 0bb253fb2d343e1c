/*
 * Presents one path inside a MetaData as a scope without storing entries of its own. Every read
 * and write joins Path with the requested key and goes to Root, so the scope always reflects
 * Root's current contents. Children come from Root.GetChildren(Path), and ToDictionary gathers
 * this node's value together with the values of its immediate children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Metadata;

internal class MetaDataScope<TValue> : IMetaScope<TValue>
    where TValue : struct, IMetaValue
{
    private string? key;

    internal MetaDataScope(MetaData<TValue> root, string path)
    {
        Root = root ?? throw new ArgumentNullException(nameof(root));
        Path = path ?? throw new ArgumentNullException(nameof(path));
    }

    protected MetaDataScope(MetaDataScope<TValue> scope)
    {
        if (scope == null)
        {
            throw new ArgumentNullException(nameof(scope));
        }

        Root = scope.Root;
        Path = scope.Path;
    }

    private MetaData<TValue> Root { get; }

    /// <summary>
    /// Keys are relative: with Path "a", this["b"] reads the root entry "a:b".
    /// </summary>
    public TValue? this[string key]
    {
        get => Root[MetaPath.Combine(Path, key)];
        [param: DisallowNull] set => Root[MetaPath.Combine(Path, key)] = value;
    }

    /// <summary>
    /// Last segment of Path, computed once and then cached, since Path never changes.
    /// </summary>
    public string Key => key ??= MetaPath.GetSectionKey(Path);

    public string Path { get; }

    public TValue? Value => Root[Path];

    public MetaDataScope<TValue> GetScope(string key)
    {
        return Root.GetScope(MetaPath.Combine(Path, key));
    }

    public IEnumerable<MetaDataScope<TValue>> GetChildren()
    {
        return Root.GetChildren(Path);
    }

    public IDictionary<string, TValue> ToDictionary()
    {
        return ToKeyValuePairs().ToDictionary(i => i.Key, i => i.Value, Constants.DefaultMetaKeyComparer);
    }

    /// <summary>
    /// Goes only one level deep. For root {a:1, a:b:2, a:b:c:3}, scope "a" yields a=1 and b=2;
    /// "a:b:c" is not reached, and children without a value of their own are skipped. If a child
    /// segment equals this scope's own Key, ToDictionary throws ArgumentException on the duplicate.
    /// </summary>
    private IEnumerable<KeyValuePair<string, TValue>> ToKeyValuePairs()
    {
        if (Value != null)
        {
            yield return new KeyValuePair<string, TValue>(Key, Value.Value);
        }

        foreach (MetaDataScope<TValue> scope in GetChildren())
        {
            if (scope.Value != null)
            {
                yield return new KeyValuePair<string, TValue>(scope.Key, scope.Value.Value);
            }
        }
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
