/*
 * Same cast-and-delegate adapter for raw metadata: the untyped Bind casts the object to T, so a
 * wrong type throws InvalidCastException.
 */
namespace CyroRex.Metadata.Binding;

public abstract class RawMetaBinder<T> : IRawMetaBinder<T>
    where T : class
{
    public abstract void Bind(T o, IReadOnlyRawMeta meta);
    void IMetaBinder<IReadOnlyRawMeta, RawMetaValue>.Bind(object o, IReadOnlyRawMeta meta) => Bind((T)o, meta);
}
