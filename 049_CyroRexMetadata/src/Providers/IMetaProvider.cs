/*
 * Source of metadata: Load returns a root meta object of the given type.
 */
namespace CyroRex.Metadata.Providers;

public interface IMetaProvider<out TMeta, out TValue>
    where TMeta : IReadOnlyMeta<TValue>
    where TValue : struct, IMetaValue
{
    TMeta Load();
}
