/*
 * Query for T that passes every entity; any two instances compare equal, so a fresh one matches
 * the shared Empty.
 */
using System.Linq.Expressions;

namespace CyroRex.Data
{
    internal sealed class EmptyObjectQuery<T> : ObjectQuery<T> where T : class
    {
        public override bool Equals(ObjectQuery<T> other)
        {
            if (ReferenceEquals(this, other))
                return true;

            return other != null && other is EmptyObjectQuery<T>;
        }

        public override bool Filter(T obj)
        {
            return true;
        }
    }
}
