/*
 * Holds a read-only list of domain events handed in at construction and exposes it unchanged.
 */
using System.Collections.Generic;

namespace CyroRex.Solari.EntityFrameworkCore;

public class EntityEventReport
{
    public IReadOnlyList<object> DomainEvents { get; }

    public EntityEventReport(IReadOnlyList<object> domainEvents)
    {
        DomainEvents = domainEvents;
    }
}
