/*
 * Lets an entity expose its pending domain events and clear them.
 */
using System.Collections.Immutable;

namespace CyroRex.Solari.Domain.Entities
{
    public interface IGeneratesDomainEvents
    {
        IImmutableList<object> GetDomainEvents();
        void ClearDomainEvents();
    }
}
