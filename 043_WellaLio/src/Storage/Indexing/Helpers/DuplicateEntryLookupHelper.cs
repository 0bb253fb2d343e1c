/*
 * Finds groups of entries that share an address. Stored rows are read as Id and Address pairs and
 * added to a lookup keyed by address. The entries about to be inserted can optionally be added to
 * the same lookup. Groups with a single member are then dropped, and the private context classes
 * pair an address with an entry reference.
 */
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Helpers
{
    internal static class DuplicateEntryLookupHelper
    {
        /// <summary>
        /// Returns only addresses held by two or more pointers; the Where is deferred, so the
        /// filter runs again each time the result is enumerated.
        /// </summary>
        internal static async Task<IEnumerable<IGrouping<uint, EntryPointer<TEntry>>>> GetEntryPointersWithDuplicateAddressAsync<TEntry, TEntryDTO>(IQueryable<TEntryDTO> entries, IEnumerable<TEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
            where TEntry : Entry
            where TEntryDTO : IRepositoryModel<int>, IMemoryQueryableModel
        {
            var duplicates = new LookupCollection<uint, EntryPointer<TEntry>>();

            var storageOriginEntries = await GetAllAddressEntryContextsAsync(entries, cancellationToken).ConfigureAwait(false);
            foreach (var context in storageOriginEntries)
                duplicates.Add(context.Address, new EntryPointer<TEntry>(context.Id));

            if (options.EnvolveMemoryEntriesInLookup)
            {
                // An in-memory entry is skipped when its address group already holds a pointer
                // that EntryPointer equality treats as the same, so no equal pointer is added
                // twice.
                foreach (var entry in entriesToInsert)
                {
                    var found = duplicates[entry.Address].Contains(new EntryPointer<TEntry>(entry));
                    if (!found)
                        duplicates.Add(entry.Address, new EntryPointer<TEntry>(entry));
                }
            }

            return duplicates.Where(i => i.Count() > 1);
        }

        private static async Task<IEnumerable<AddressEntryContext>> GetAllAddressEntryContextsAsync<TEntryDTO>(IQueryable<TEntryDTO> entries, CancellationToken cancellationToken)
            where TEntryDTO : IRepositoryModel<int>, IMemoryQueryableModel
        {
            // Projecting into the small class limits the query to the Id and Address columns and
            // loads every row into a list before grouping.
            return await entries.Select(i => new AddressEntryContext
            {
                Id = i.Id,
                Address = i.Address
            })
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);
        }

        private sealed class AddressEntryContext
        {
            public int Id { get; set; }
            public uint Address { get; set; }

            internal static AddressEntryContext Create(Entry entry)
            {
                return new AddressEntryContext
                {
                    Id = entry.Id,
                    Address = entry.Address,
                };
            }
        }

        /// <summary>
        /// Pairs an address key with a pointer, built from a stored row by its Id, from an
        /// in-memory entry, or from both values given directly.
        /// </summary>
        private sealed class EntryAddressDuplicateContext<TEntry> where TEntry : Entry
        {
            internal EntryAddressDuplicateContext(AddressEntryContext context)
            {
                Key = context.Address;
                EntryPointer = new EntryPointer<TEntry>(context.Id);
            }

            internal EntryAddressDuplicateContext(TEntry entry)
            {
                Key = entry.Address;
                EntryPointer = new EntryPointer<TEntry>(entry);
            }

            internal EntryAddressDuplicateContext(uint key, EntryPointer<TEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            public uint Key { get; }
            public EntryPointer<TEntry> EntryPointer { get; }
        }
    }
}
