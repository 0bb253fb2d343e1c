/*
 * Three binding contracts: a binder that fills any object from metadata, an object that fills
 * itself from metadata, and a binder typed to a class target.
 */
namespace CyroRex.Metadata.Binding;

public interface IMetaBinder<in TMeta, TValue>
    where TMeta : IReadOnlyMeta<TValue>
    where TValue : struct, IMetaValue
{
    void Bind(object o, TMeta meta);
}

public interface IMetaBindable<in TMeta, TValue>
    where TMeta : IReadOnlyMeta<TValue>
    where TValue : struct, IMetaValue
{
    void Bind(TMeta meta);
}

public interface IMetaBinder<T, in TMeta, TValue>
    where T : class
    where TMeta : IReadOnlyMeta<TValue>
    where TValue : struct, IMetaValue
{
    void Bind(T o, TMeta meta);
}
