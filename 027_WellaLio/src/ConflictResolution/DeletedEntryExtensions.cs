/*
 * Turns a typed change set's deletions into free-space entries, skipping any deleted entry whose
 * address is also among the set's inserts, and returns those same remaining deletions through the
 * out parameter.
 */
#nullable enable
using Exchange;
using Storage;
using System.Collections.Generic;
using System.Linq;

namespace ConflictResolution
{
    internal static class DeletedEntryExtensions
    {
        public static IEnumerable<FreeSpaceEntry> GetDeletedWithoutInserts<TEntry>(this TypedChangeSet<TEntry> changeSet, out IEnumerable<TEntry> deletedEntries) where TEntry : StorageEntry
        {
            IEnumerable<TEntry> deleted = changeSet.Deleted.Where(candidate => !changeSet.Inserted.Any(inserted => candidate.Address == inserted.Address));
            IEnumerable<FreeSpaceEntry> freeSpace = deleted.Select(FreeSpaceEntry.FromEntry);
            deletedEntries = deleted;
            return freeSpace;
        }
    }
}
