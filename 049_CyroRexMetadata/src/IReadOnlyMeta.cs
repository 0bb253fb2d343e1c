/*
 * Defines the metadata hierarchy over a value type. A generic read-only core offers key indexing,
 * scope lookup, children and dictionary export. A writable layer adds an indexer setter, and
 * scopes add their own key, path and value. The typed and raw families redeclare GetScope,
 * GetChildren and Value with new so that callers get the narrower scope types, and implementers
 * must supply both the generic and the narrowed members.
 */
using System.Diagnostics.CodeAnalysis;


namespace CyroRex.Metadata;

public interface IReadOnlyMeta : IReadOnlyMeta<MetaValue>
{
    new IReadOnlyMetaScope? GetScope(string key);

    new IEnumerable<IReadOnlyMetaScope> GetChildren();
}

public interface IReadOnlyRawMeta : IReadOnlyMeta<RawMetaValue>
{
    new IReadOnlyRawMetaScope? GetScope(string key);

    new IEnumerable<IReadOnlyRawMetaScope> GetChildren();
}

public interface IMeta : IReadOnlyMeta, IWrittableMeta<MetaValue>
{
    new IMetaScope? GetScope(string key);

    new IEnumerable<IMetaScope> GetChildren();
}

public interface IRawMeta : IReadOnlyRawMeta, IWrittableMeta<RawMetaValue>
{
    new IRawMetaScope? GetScope(string key);

    new IEnumerable<IRawMetaScope> GetChildren();
}

public interface IReadOnlyMeta<TValue>
    where TValue: struct, IMetaValue
{
    TValue? this[string key] { get; }

    IReadOnlyMetaScope<TValue>? GetScope(string key);

    IEnumerable<IReadOnlyMetaScope<TValue>> GetChildren();

    IDictionary<string, TValue> ToDictionary();
}

public interface IWrittableMeta<TValue> : IReadOnlyMeta<TValue>
    where TValue: struct, IMetaValue
{
    /// <summary>
    /// DisallowNull on the setter's parameter tells nullable analysis that the getter may return
    /// null but null may not be assigned.
    /// </summary>
    new TValue? this[string key] { get; [param: DisallowNull] set; }
}

public interface IReadOnlyMetaScope<TValue> : IReadOnlyMeta<TValue>
    where TValue: struct, IMetaValue
{
    string Key { get; }

    string Path { get; }

    TValue? Value { get; }
}

public interface IReadOnlyRawMetaScope : IReadOnlyMetaScope<RawMetaValue>, IReadOnlyRawMeta
{
    new RawMetaValue? Value { get; }
}

public interface IRawMetaScope : IReadOnlyRawMetaScope, IMetaScope<RawMetaValue>, IRawMeta
{
    new RawMetaValue? Value { get; }
}
