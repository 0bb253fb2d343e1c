/*
 * Derives the change action that a delta stands for by testing its flags in a fixed order (new,
 * updated, deleted); a delta with none of them set throws InvalidOperationException.
 */
namespace CyroRex.mPOS.Core.Extensions
{
    using System;
    using CyroRex.mPOS.Core.Events;
    using CyroRex.mPOS.Core.Models.Deltas;

    public static class DeltaExtensions
    {
        public static ResourceChangeAction GetResourceChangeAction<T>(this Delta<T> self) where T : class
        {
            // The first flag that is true wins, so a delta reporting both new and updated yields
            // Created.
            if (self.IsNew)
            {
                return ResourceChangeAction.Created;
            }
            else if (self.IsUpdated)
            {
                return ResourceChangeAction.Updated;
            }
            else if (self.IsDeleted)
            {
                return ResourceChangeAction.Deleted;
            }
            else
            {
                throw new InvalidOperationException("Unable to get resource change action.");
            }
        }
    }
}
