/*
 * Generic predicate contract reporting whether a single item matches.
 */
namespace CyroRex.Expose.Net.Routing;

public interface IFilter<T>
{
    bool Matches(T item);
}
