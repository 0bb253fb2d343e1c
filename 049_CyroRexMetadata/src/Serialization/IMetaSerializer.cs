/*
 * Converts between objects and metadata; NotNullIfNotNull tells nullable analysis that a non-null
 * input always yields a non-null result.
 */
using System.Diagnostics.CodeAnalysis;


namespace CyroRex.Metadata.Serialization;

public interface IMetaSerializer<T, TMeta, TValue>
    where TMeta : IReadOnlyMeta<TValue>
    where TValue : struct, IMetaValue
{
    [return: NotNullIfNotNull(nameof(value))]
    TMeta? Serialize(T? value);

    [return: NotNullIfNotNull(nameof(meta))]
    T? Deserialize(TMeta? meta);
}
