/*
 * Declares a predicate that tells whether one value passes.
 */
using System.Linq.Expressions;

namespace CyroRex.Data.Querying
{
    public interface IFilter<TValue>
    {
        bool Passes(TValue value);
    }
}
