/*
 * Holds the entries a duplicate resolver has decided to delete, and combines several such sets
 * into one with repeated object references removed. The shared Empty instance is the starting
 * value when results are accumulated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Extensions;
using WellaLio.Infrastructure.Storage.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class DuplicateEntryResolverStrategyResolveResult<TEntry> where TEntry : Entry
    {
        public DuplicateEntryResolverStrategyResolveResult()
            : this(Array.Empty<TEntry>())
        {
        }

        /// <summary>
        /// A null sequence leaves EntriesToDelete null rather than empty; any other sequence is
        /// turned into a read-only collection by ToReadOnlyCollection.
        /// </summary>
        public DuplicateEntryResolverStrategyResolveResult(IEnumerable<TEntry> entriesToDelete)
        {
            EntriesToDelete = entriesToDelete?.ToReadOnlyCollection();
        }

        public IReadOnlyCollection<TEntry> EntriesToDelete { get; }

        internal static DuplicateEntryResolverStrategyResolveResult<TEntry> Merge(params DuplicateEntryResolverStrategyResolveResult<TEntry>[] results)
        {
            return Merge((IEnumerable<DuplicateEntryResolverStrategyResolveResult<TEntry>>)results);
        }

        /// <summary>
        /// Flattens every result's EntriesToDelete and removes repeats with
        /// DistinctByObjectReference. For example, results holding A, B and A give one set with A
        /// and B.
        /// </summary>
        internal static DuplicateEntryResolverStrategyResolveResult<TEntry> Merge(IEnumerable<DuplicateEntryResolverStrategyResolveResult<TEntry>> results)
        {
            return new DuplicateEntryResolverStrategyResolveResult<TEntry>(results.SelectMany(i => i.EntriesToDelete).DistinctByObjectReference().ToReadOnlyCollection());
        }

        public static DuplicateEntryResolverStrategyResolveResult<TEntry> Empty { get; } = new DuplicateEntryResolverStrategyResolveResult<TEntry>();
    }
}
