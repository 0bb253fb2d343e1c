/*
 * Turns the deleted entries of an insert batch into unknown entries.
 */
using System.Collections.Generic;
using System.Linq;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Extensions;

internal static class InsertBatchResultExtensions
{
    public static IEnumerable<UnknownEntry> GetDeletedAsUnkownEntries<TEntry>(this InsertBatchResult<TEntry> self, out IEnumerable<TEntry> replaced) where TEntry : Entry
    {
        // Keeps deleted entries that have no inserted entry at the same address: deleted at 10 and
        // 20 with an insert at 20 leaves only 10. Both outputs share this lazy query.
        var relpacedItems = self.Deleted.Where(deleted => !self.Inserted.Any(inserted => deleted.Address == inserted.Address));
        var unknownItems = relpacedItems.Select(UnknownEntry.From);
        replaced = relpacedItems;
        return unknownItems;
    }
}
