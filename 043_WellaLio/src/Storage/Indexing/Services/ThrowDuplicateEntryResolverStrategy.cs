/*
 * Implements a resolution policy that never deletes. It loads the duplicate entries behind the
 * index pointers, lets a subclass judge them, and throws if the subclass asks for any deletion.
 * Subclasses supply both how entries are fetched by Id and how a loaded group is judged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;

namespace WellaLio.Storage.Indexing.Services
{
    internal abstract class ThrowDuplicateEntryResolverStrategy<TEntry> : DuplicateEntryResolverStrategy<TEntry> where TEntry : Entry
    {
        protected sealed override async Task<DuplicateEntryResolverStrategyResolveResult<TEntry>> ResolveAsync(IReadOnlyCollection<TEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IEntryPointer<TEntry>> duplicateEntryPointers, CancellationToken cancellationToken)
        {
            var duplicateEntries = await duplicateEntryPointers.FetchEntriesAsync(FetchEntriesByIdAsync, cancellationToken).ConfigureAwait(false);
            var resolveResult = await ResolveAsync(entriesToInsert, index, duplicateEntries, cancellationToken).ConfigureAwait(false);
            // Any non-empty delete set is rejected, so a subclass overload must either throw or
            // return an empty result.
            if (resolveResult.EntriesToDelete.Count != 0)
            {
                throw new System.InvalidOperationException("Resolve can not result in removal for throw strategy.");
            }

            return resolveResult;
        }

        protected abstract Task<IReadOnlyCollection<TEntry>> FetchEntriesByIdAsync(IEnumerable<int> ids, CancellationToken cancellationToken);

        protected abstract Task<DuplicateEntryResolverStrategyResolveResult<TEntry>> ResolveAsync(IReadOnlyCollection<TEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<TEntry> duplicateEntries, CancellationToken cancellationToken);

        /// <summary>
        /// Builds a StorageException whose message names the index and the entry type's name;
        /// subclasses can override it.
        /// </summary>
        protected virtual System.Exception GetDefaultException(DuplicateEntryLookupIndex index)
        {
            return new StorageException($"Bol nájdený duplicitný záznam pre index {index} záznamu {typeof(TEntry).Name}.");
        }
    }
}
