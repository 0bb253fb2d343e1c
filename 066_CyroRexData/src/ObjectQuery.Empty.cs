/*
 * Sentinel query with no criteria; any two instances of this empty type compare equal.
 */
namespace CyroRex.Data
{
    internal sealed class EmptyObjectQuery : ObjectQuery
    {
        public override bool Equals(ObjectQuery other)
        {
            if (ReferenceEquals(this, other))
                return true;

            return other != null && other is EmptyObjectQuery;
        }
    }
}
