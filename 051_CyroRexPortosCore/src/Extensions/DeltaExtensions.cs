/*
 * Maps a Delta to the create, update or delete action that change notifications report.
 */
using System;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models.Deltas;

namespace CyroRex.Portos.Core.Extensions
{
    public static class DeltaExtensions
    {
        public static ResourceChangeAction GetResourceChangeAction<T>(this Delta<T> self)
            where T : class
        {
            // The flags are tested in this order, so the first true one wins; a delta with none of
            // them set throws.
            if (self.IsNew)
                return ResourceChangeAction.Created;
            if (self.IsUpdated)
                return ResourceChangeAction.Updated;
            if (self.IsDeleted)
                return ResourceChangeAction.Deleted;

            throw new InvalidOperationException("Unable to get resource change action.");
        }
    }
}
