namespace CyroRex.Metadata.Binding;

/// <summary>
/// Binders and bindables of each metadata kind; a binder binds both typed and untyped.
/// </summary>
public interface IMetaBinder<T> : IMetaBinder<T, IReadOnlyMeta, MetaValue>, IMetaBinder<IReadOnlyMeta, MetaValue>
    where T : class
{
}

public interface IRawMetaBinder<T> : IMetaBinder<T, IReadOnlyRawMeta, RawMetaValue>, IMetaBinder<IReadOnlyRawMeta, RawMetaValue>
    where T : class
{
}

public interface IMetaBindable : IMetaBindable<IReadOnlyMeta, MetaValue>
{
}

public interface IRawMetaBindable : IMetaBindable<IReadOnlyRawMeta, RawMetaValue>
{
}
