/*
 * Resolves detected duplicates for a batch being inserted by passing each duplicate-index group to
 * a subclass's ResolveAsync and merging their delete sets into one result.
 * TryResolveEqualDuplicateEntries is the shared rule for groups whose members all compare equal:
 * unsaved members collapse to one entry, or they adopt the Id of the single saved one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
    internal abstract class DuplicateEntryResolverStrategy<TEntry> : IDuplicateEntryResolverStrategy<TEntry> where TEntry : Entry
    {
        public async Task<DuplicateEntryResolverResult<TEntry>> ResolveAsync(IReadOnlyCollection<TEntry> entriesToInsert, IReadOnlyCollection<IDuplicateEntryLookupIndexResult<TEntry>> duplicates, CancellationToken cancellationToken)
        {
            #region Validations

            if (duplicates == null)
            {
                throw new System.ArgumentNullException(nameof(duplicates));
            }

            #endregion

            if (duplicates.Count == 0)
            {
                return new DuplicateEntryResolverResult<TEntry>(entriesToInsert);
            }

            var resolveResult = DuplicateEntryResolverStrategyResolveResult<TEntry>.Empty;
            // Groups are awaited one after another, and each delete set joins the running total,
            // so an entry named by two groups is deleted once.
            foreach (var iDuplicate in duplicates)
            {
                var singleResolveResult = await ResolveAsync(entriesToInsert, iDuplicate.Index, iDuplicate.Entries, cancellationToken).ConfigureAwait(false);
                resolveResult = DuplicateEntryResolverStrategyResolveResult<TEntry>.Merge(resolveResult, singleResolveResult);
            }

            return new DuplicateEntryResolverResult<TEntry>(entriesToInsert, duplicates, resolveResult.EntriesToDelete);
        }

        protected abstract Task<DuplicateEntryResolverStrategyResolveResult<TEntry>> ResolveAsync(IReadOnlyCollection<TEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IEntryPointer<TEntry>> duplicateEntries, CancellationToken cancellationToken);

        protected bool TryResolveEqualDuplicateEntries<T>(IReadOnlyCollection<T> entriesToInsert, IReadOnlyCollection<T> duplicates, System.Func<T, T, bool> equalityComparer, out DuplicateEntryResolverStrategyResolveResult<T> result) where T : TEntry
        {
            if (duplicates.Count == 0)
            {
                result = DuplicateEntryResolverStrategyResolveResult<T>.Empty;
                return true;
            }

            bool resolved = false;
            result = null;

            var firstDuplicate = duplicates.First();

            // Only groups where every member equals the first, by the given comparer, can be
            // resolved; otherwise the method returns false with a null result.
            bool hasAllEqualDuplicates = duplicates.All(i => equalityComparer(i, firstDuplicate));
            var existingDuplicates = duplicates.Except(entriesToInsert);
            if (hasAllEqualDuplicates)
            {
                var persistedDuplicates = duplicates.Where(i => i.Id != 0).ToArray();
                var inserting = duplicates.Except(persistedDuplicates).ToArray();
                // Id 0 marks an unsaved entry, and the saved ones must share one Id. For example,
                // Ids 7, 7 pass, while 7, 9 leave the group unresolved.
                bool allPersisteEntriesHasSameHashedAddress = persistedDuplicates.Select(i => i.Id).Distinct().Count() == 1;
                if (persistedDuplicates.Length == 0)
                {
                    // Nothing is saved yet, so the first duplicate stays and the rest are marked
                    // for deletion.
                    var entriesToDelete = duplicates.Except(firstDuplicate);
                    result = new DuplicateEntryResolverStrategyResolveResult<T>(entriesToDelete);
                    resolved = true;
                }
                else if (allPersisteEntriesHasSameHashedAddress)
                {
                    var persistedDuplicate = persistedDuplicates[0];
                    foreach (var unpersistedEntry in inserting)
                    {
                        // Unsaved duplicates take the saved Id; for example, a group of A (Id 0),
                        // B (Id 7) and C (Id 7) leaves A with Id 7.
                        unpersistedEntry.Id = persistedDuplicate.Id;
                    }

                    // Except is deferred, so existingDuplicates is only enumerated when the result
                    // below consumes it, after the Id change. The delete set is the duplicates
                    // that are also in entriesToInsert, for example A when only A is being
                    // inserted.
                    var entriesToDelete = duplicates.Except(existingDuplicates);
                    result = new DuplicateEntryResolverStrategyResolveResult<T>(entriesToDelete);
                    resolved = true;
                }
            }

            return resolved;
        }
    }
}
