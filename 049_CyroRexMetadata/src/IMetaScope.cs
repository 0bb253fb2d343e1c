namespace CyroRex.Metadata;

/// <summary>
/// A writable scope: a read-only scope whose values can also be set.
/// </summary>
public interface IMetaScope<TValue> : IReadOnlyMetaScope<TValue>, IWrittableMeta<TValue>
    where TValue : struct, IMetaValue
{
}

public interface IReadOnlyMetaScope : IReadOnlyMetaScope<MetaValue>, IReadOnlyMeta
{
    new MetaValue? Value { get; }
}

public interface IMetaScope : IReadOnlyMetaScope, IMetaScope<MetaValue>, IMeta
{
    new MetaValue? Value { get; }
}

/// <summary>
/// The store behind metadata: a dictionary that is readable both ways and may be read-only.
/// </summary>
public interface IMetaDictionary<TValue> : IDictionary<string, TValue>, IReadOnlyDictionary<string, TValue>
    where TValue : struct, IMetaValue
{
}

public interface IMetaSerializable : IMetaSerializable<IMeta, MetaValue>
{
}

public interface IRawMetaSerializable : IMetaSerializable<IRawMeta, RawMetaValue>
{
}
