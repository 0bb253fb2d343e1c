/*
 * Pairs an entry's integer id with its uint address and wraps that pair as a keyed handle.
 * LoadAddressesAsync projects a queryable source down to id/address pairs. PointerEntry turns a
 * pair into a key (the address) and an EntryHandle built from the id alone. Its other constructors
 * take a loaded entry or an already built handle instead.
 */
using Commands;
using Exchange;
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace ConflictResolution;

internal static class AddressIndex
{
    private sealed class IdAddressPair
    {
        public int Id { get; set; }

        public uint Address { get; set; }

        internal static IdAddressPair FromEntity(StorageEntry entry)
        {
            return new IdAddressPair { Id = entry.Id, Address = entry.Address };
        }
    }

    private sealed class PointerEntry<T> where T : StorageEntry
    {
        internal PointerEntry(IdAddressPair pair)
        {
            Key = pair.Address;
            // The handle refers to the entry only by id, since a pair carries no loaded entity.
            EntryPointer = new EntryHandle<T>(pair.Id);
        }

        internal PointerEntry(T entry)
        {
            Key = entry.Address;
            EntryPointer = new EntryHandle<T>(entry);
        }

        internal PointerEntry(uint key, EntryHandle<T> entryPointer)
        {
            Key = key;
            EntryPointer = entryPointer;
        }

        public uint Key { get; }

        public EntryHandle<T> EntryPointer { get; }
    }

    private static async Task<IEnumerable<IdAddressPair>> LoadAddressesAsync<T>(
        IQueryable<T> source,
        CancellationToken cancellationToken)
        where T : IIdentifiable<int>, IMemoryQueryableModel
    {
        // The projection runs inside the query, so only Id and Address are fetched, and
        // ToListAsync materializes the list before returning.
        return await source
            .Select(x => new IdAddressPair { Id = x.Id, Address = x.Address })
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);
    }
}
