/*
 * Abstract root of the index rows that ties Record2 to the queryable and int-identified
 * interfaces; its constructors only pass their argument on to Record2.
 */
#nullable enable
using Commands;
using Exchange;

namespace WellaLio.Storage.Indexing.Entities
{
    internal abstract class Entity : Record2, IQueryableModel, IIdentifiable<int>
    {
        protected Entity()
        {
        }

        protected Entity(StorageEntry entry) : base(entry)
        {
        }

        protected Entity(Entity entity) : base(entity)
        {
        }
    }
}
