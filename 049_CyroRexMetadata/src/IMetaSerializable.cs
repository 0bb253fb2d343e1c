/*
 * Contract for objects that can produce their own read-only metadata view.
 */
namespace CyroRex.Metadata;

public interface IMetaSerializable<out TMeta, TValue>
    where TMeta : IReadOnlyMeta<TValue>
    where TValue : struct, IMetaValue
{
    TMeta GetMeta();
}
