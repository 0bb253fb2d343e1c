/*
 * Resolves duplicates among unknown entries by the default strategy, which only handles the
 * unknown-address lookup index. The stored entries behind the given pointers are loaded through
 * the database context. They are then passed, with the entries to insert, to the inherited
 * address-duplicate resolution.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class DefaultDuplicateUnknownEntryResolverStrategy : DefaultDuplicateEntryResolverStrategy<UnknownEntry>
    {
        private readonly DatabaseContext databaseContext;

        internal DefaultDuplicateUnknownEntryResolverStrategy(DatabaseContext databaseContext)
        {
            this.databaseContext = databaseContext;
        }

        protected override async Task<DuplicateEntryResolverStrategyResolveResult<UnknownEntry>> ResolveAsync(
            IReadOnlyCollection<UnknownEntry> entriesToInsert,
            DuplicateEntryLookupIndex index,
            IReadOnlyCollection<IEntryPointer<UnknownEntry>> entries,
            CancellationToken cancellationToken)
        {
            // Any other index value skips the database fetch and ends in NotSupportedException.
            if (index == DuplicateEntryLookupIndex.UnknownAddress)
            {
                // FindUnknownsByIdAsync is the loader that turns the pointers into stored
                // UnknownEntry objects.
                var duplicates = await entries.FetchEntriesAsync(
                    databaseContext.FindUnknownsByIdAsync,
                    cancellationToken).ConfigureAwait(false);

                // The comparer calls UnknownEntry.Equals with its third argument set to true.
                return ResolveEntriesWithDuplicateAddress(entriesToInsert, duplicates,
                    (x, y) => UnknownEntry.Equals(x, y, true));
            }

            throw new NotSupportedException();
        }
    }
}
