namespace CyroRex.Metadata.Serialization;

/// <summary>
/// Text serializers of each metadata kind.
/// </summary>
public interface IMetaSerializer : ISerializer<Meta>
{
}

public interface IReadOnlyMetaSerializer : ISerializer<ReadOnlyMeta>
{
}

public interface IRawMetaSerializer : ISerializer<RawMeta>
{
}

public interface IReadOnlyRawMetaSerializer : ISerializer<ReadOnlyRawMeta>
{
}
