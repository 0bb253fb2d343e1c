/*
 * Adapts a typed binder to the untyped interface by casting the object to T before delegating, so
 * a non-T object throws InvalidCastException.
 */
namespace CyroRex.Metadata.Binding;

public abstract class MetaBinder<T> : IMetaBinder<T>
    where T : class
{
    public abstract void Bind(T o, IReadOnlyMeta meta);
    void IMetaBinder<IReadOnlyMeta, MetaValue>.Bind(object o, IReadOnlyMeta meta) => Bind((T)o, meta);
}
