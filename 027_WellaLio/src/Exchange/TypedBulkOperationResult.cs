/*
 * Holds a bulk write result whose entries and validation results all belong to one entry type. The
 * same values also go to the base, so callers that hold the base type see them too, while the
 * hiding properties here return the typed values.
 */
using System.Collections.Generic;
using Commands;
using WellaLio;

namespace Exchange
{
    internal sealed class TypedBulkOperationResult<T> : BulkOperationResult where T : StorageEntry
    {
        readonly T insert;
        readonly T inserted;
        readonly T skipped;
        readonly T replaced;
        readonly T deleted;
        readonly IReadOnlyCollection<EntryValidationResult<T>> validationResults;

        /// <summary>
        /// Each EntryValidationResult passes to the base as a plain ValidationResult.
        /// </summary>
        public TypedBulkOperationResult(T insert, T inserted, T skipped, T replaced, T deleted, IEnumerable<EntryValidationResult<T>> results) : base(
            insert, inserted, skipped, replaced, deleted, results)
        {
            this.insert = insert;
            this.inserted = inserted;
            this.skipped = skipped;
            this.replaced = replaced;
            this.deleted = deleted;
            // As in the base, null results leave this collection null.
            validationResults = results?.ToReadOnlyCollection();
        }

        public T Insert => insert;

        public T Inserted => inserted;

        public T Skipped => skipped;

        public T Replaced => replaced;

        public T Deleted => deleted;

        public IReadOnlyCollection<EntryValidationResult<T>> ValidationResults => validationResults;
    }
}
