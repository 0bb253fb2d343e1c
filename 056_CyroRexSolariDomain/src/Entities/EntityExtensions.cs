/*
 * Gives an entity a newly generated Guid id only while its id is still Guid.Empty, and reports
 * whether it did so.
 */
using System;
using CyroRex.Solari.Guids;

namespace CyroRex.Solari.Domain.Entities;

public static class EntityExtensions
{
    public static bool TrySetGuidIdIfDefault<T>(this T self, IGuidGenerator generator)
        where T : IEntity<Guid>, IHasSettableId<Guid>
    {
        if (self.Id != default)
            return false;

        var id = generator.Create();
        self.SetId(id);

        return true;
    }
}
