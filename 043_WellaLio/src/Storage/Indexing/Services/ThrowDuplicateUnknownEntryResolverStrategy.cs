/*
 * Resolves duplicates among unknown entries by the throwing strategy. The base class gets stored
 * unknowns by id through the database context. Resolution only accepts the unknown-address index.
 * On that index, duplicates that the comparer finds equal to the entries being inserted are
 * resolved. Any other duplicate ends in UniqueConstraintStorageException. Indexes other than
 * unknown-address throw the base class's default exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class ThrowDuplicateUnknownEntryResolverStrategy : ThrowDuplicateEntryResolverStrategy<UnknownEntry>
    {
        private readonly DatabaseContext databaseContext;

        internal ThrowDuplicateUnknownEntryResolverStrategy(DatabaseContext databaseContext)
        {
            this.databaseContext = databaseContext;
        }

        private DuplicateEntryResolverStrategyResolveResult<UnknownEntry> Resolve(
            IReadOnlyCollection<UnknownEntry> entriesToInsert,
            DuplicateEntryLookupIndex index,
            IReadOnlyCollection<UnknownEntry> duplicates)
        {
            // This is only assigned through the out parameter, on the path where equal duplicates
            // were resolved.
            DuplicateEntryResolverStrategyResolveResult<UnknownEntry> result;

            // Any other index reaches the else branch and throws GetDefaultException instead of
            // returning.
            if (index == DuplicateEntryLookupIndex.UnknownAddress)
            {
                // Equality here is UnknownEntry.Equals with its third argument true, the same
                // comparer the default strategy uses.
                if (!TryResolveEqualDuplicateEntries(entriesToInsert, duplicates,
                        (x, y) => UnknownEntry.Equals(x, y, true), out result))
                {
                    // The message reports only the first duplicate, naming the index, the entry's
                    // runtime type name and its address.
                    var duplicatedEntry = duplicates.First();
                    throw new UniqueConstraintStorageException(
                        $"Bol nájdený duplicitný záznam pre index '{index}' záznamu " +
                        $"'{duplicatedEntry.GetType().Name}' s hodnotou '{duplicatedEntry.Address}'.");
                }
            }
            else
                throw GetDefaultException(index);

            return result;
        }

        protected override Task<DuplicateEntryResolverStrategyResolveResult<UnknownEntry>> ResolveAsync(
            IReadOnlyCollection<UnknownEntry> entriesToInsert,
            DuplicateEntryLookupIndex index,
            IReadOnlyCollection<UnknownEntry> duplicates,
            CancellationToken cancellationToken)
        {
            // The resolution itself is synchronous and runs on a pool thread. The token stops it
            // only if cancellation comes before the work starts.
            return Task.Run(
                () => Resolve(entriesToInsert, index, duplicates),
                cancellationToken);
        }

        /// <summary>
        /// Reads the stored unknown entries for the given ids through the database context.
        /// </summary>
        protected override async Task<IReadOnlyCollection<UnknownEntry>> FetchEntriesByIdAsync(
            IEnumerable<int> ids,
            CancellationToken cancellationToken)
        {
            return await databaseContext.FindUnknownsByIdAsync(
                ids,
                cancellationToken).ConfigureAwait(false);
        }
    }
}
