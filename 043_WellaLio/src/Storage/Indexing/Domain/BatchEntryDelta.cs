/*
 * Holds the entries one batch inserts and the entries it deletes, as two read-only collections.
 * Create builds a typed delta from raw insert and delete lists and cancels entries that appear in
 * both. Merge concatenates several deltas into one, and OfType narrows a delta to one entry
 * subtype. The shared Empty instance comes from the protected parameterless constructor.
 */
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Extensions;
using WellaLio.Infrastructure.Storage.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class BatchEntryDelta : IDeepCloneable<BatchEntryDelta>, IDeepCloneable
    {
        protected BatchEntryDelta() : this(Enumerable.Empty<Entry>(), Enumerable.Empty<Entry>())
        {
        }

        internal BatchEntryDelta(IEnumerable<Entry> insert, IEnumerable<Entry> delete)
        {
            Insert = insert.ToReadOnlyCollection();
            Delete = delete.ToReadOnlyCollection();
        }

        /// <summary>
        /// Copies the references to both collections, so the new delta shares them with its source.
        /// </summary>
        internal BatchEntryDelta(BatchEntryDelta delta)
        {
            Insert = delta.Insert;
            Delete = delta.Delete;
        }

        public static BatchEntryDelta Empty { get; } = new BatchEntryDelta();

        public IReadOnlyCollection<Entry> Insert { get; }

        public IReadOnlyCollection<Entry> Delete { get; }

        public BatchEntryDelta<TEntry> OfType<TEntry>() where TEntry : Entry
        {
            var insert = Insert.OfType<TEntry>();
            var delete = Delete.OfType<TEntry>();

            return new BatchEntryDelta<TEntry>(insert, delete);
        }

        public static BatchEntryDelta Merge(IEnumerable<BatchEntryDelta> deltas)
        {
            return Merge(deltas?.ToArray());
        }

        public static BatchEntryDelta Merge(params BatchEntryDelta[] deltas)
        {
            // Concatenates the deltas' entries without removing duplicates across them.
            var insert = deltas.SelectMany(i => i.Insert);
            var delete = deltas.SelectMany(i => i.Delete);

            return new BatchEntryDelta(insert, delete);
        }

        internal static BatchEntryDelta<TEntry> Create<TEntry>(DuplicateEntryResolverResult<TEntry> resolverResult)
            where TEntry : Entry
        {
            return Create(resolverResult.EntriesToInsert, resolverResult.EntriesToDelete);
        }

        internal static BatchEntryDelta<TEntry> Create<TEntry>(IEnumerable<TEntry> entriesToInsert, IEnumerable<TEntry> entriesToDelete)
            where TEntry : Entry
        {
            // Except uses default equality, so an entry in both lists is dropped from both; for
            // example, insert {a, b} and delete {b, c} give insert {a} and delete {c}.
            var insert = entriesToInsert
                .Except(entriesToDelete)
                .DistinctByObjectReference()
                .ToArray();
            
            var delete = entriesToDelete
                .Except(entriesToInsert)
                .Where(i => i.Id != 0)
                .DistinctByObjectReference()
                .ToArray();
            
            return new BatchEntryDelta<TEntry>(insert, delete);
        }

        public BatchEntryDelta DeepClone()
        {
            // Goes through the copy constructor, so the clone shares this instance's collections.
            return new BatchEntryDelta(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }
    }
}
