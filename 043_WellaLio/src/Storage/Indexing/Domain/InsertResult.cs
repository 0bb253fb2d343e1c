/*
 * Models the outcome of inserting one entry and the validation of entries before insertion.
 * InsertResult names the entry asked for and the ones inserted, skipped, replaced or deleted,
 * along with the validation results. InsertBatchEntryValidationResult keeps the entries to insert
 * and the duplicates found. It counts as valid only when there are no duplicates. The typed
 * subclasses hide each base property with a typed one and pass the same arguments to the base, so
 * both views report the same data.
 */
using WellaLio.Core.Extensions;
using System;
using System.Collections.Generic;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class InsertResult
    {
        /// <summary>
        /// The duplicates parameter is stored as ValidationResults; passing null leaves that
        /// property null.
        /// </summary>
        public InsertResult(Entry insert, Entry inserted, Entry skipped, Entry replaced, Entry deleted, IEnumerable<InsertBatchEntryValidationResult> duplicates)
        {
            Insert = insert;
            Inserted = inserted;
            Skipped = skipped;
            Replaced = replaced;
            Deleted = deleted;

            ValidationResults = duplicates?.ToReadOnlyCollection();
        }

        public Entry Insert { get; }

        public Entry Inserted { get; }

        public Entry Skipped { get; }

        public Entry Replaced { get; }

        public Entry Deleted { get; }

        public IReadOnlyCollection<InsertBatchEntryValidationResult> ValidationResults { get; }
    }

    internal class InsertBatchEntryValidationResult
    {
        /// <summary>
        /// Shared instance with no entries and no duplicates, so IsValid is true.
        /// </summary>
        internal static InsertBatchEntryValidationResult Valid { get; } = new InsertBatchEntryValidationResult();

        private InsertBatchEntryValidationResult() : this(Array.Empty<Entry>(), Array.Empty<IDuplicateEntryLookupIndexResult>()) { }

        internal InsertBatchEntryValidationResult(IEnumerable<Entry> entriesToInsert, IEnumerable<IDuplicateEntryLookupIndexResult> duplicates)
        {
            EntriesToInsert = entriesToInsert.ToReadOnlyCollection();
            Duplicates = duplicates.ToReadOnlyCollection();
            // IsValid is fixed at construction from the duplicate count: two duplicates give
            // false, none gives true.
            IsValid = Duplicates.Count == 0;
        }

        /// <summary>
        /// Virtual, so a subclass may compute validity its own way; the typed subclass keeps the
        /// stored value.
        /// </summary>
        public virtual bool IsValid { get; }

        public IReadOnlyCollection<Entry> EntriesToInsert { get; }

        public IReadOnlyCollection<IDuplicateEntryLookupIndexResult> Duplicates { get; }
    }

    internal sealed class InsertResult<TEntry> : InsertResult where TEntry : Entry
    {
        public InsertResult(TEntry insert, TEntry inserted, TEntry skipped, TEntry replaced, TEntry deleted, IEnumerable<InsertBatchEntryValidationResult<TEntry>> validationResults)
            : base(insert, inserted, skipped, replaced, deleted, validationResults)
        {
            Insert = insert;
            Inserted = inserted;
            Skipped = skipped;
            Replaced = replaced;
            Deleted = deleted;

            // Mirrors the base assignment, so a null sequence leaves the typed property null as
            // well.
            ValidationResults = validationResults?.ToReadOnlyCollection();
        }

        public new TEntry Insert { get; }

        public new TEntry Inserted { get; }

        public new TEntry Skipped { get; }

        public new TEntry Replaced { get; }

        public new TEntry Deleted { get; }

        public new IReadOnlyCollection<InsertBatchEntryValidationResult<TEntry>> ValidationResults { get; }
    }

    /// <summary>
    /// IsValid comes from the base constructor, which counts the same duplicates passed here.
    /// </summary>
    internal class InsertBatchEntryValidationResult<TEntry> : InsertBatchEntryValidationResult where TEntry : Entry
    {
        internal static new InsertBatchEntryValidationResult<TEntry> Valid { get; } = new InsertBatchEntryValidationResult<TEntry>();

        internal InsertBatchEntryValidationResult() : this(Array.Empty<TEntry>(), Array.Empty<IDuplicateEntryLookupIndexResult<TEntry>>()) { }

        internal InsertBatchEntryValidationResult(IEnumerable<TEntry> entriesToInsert, IEnumerable<IDuplicateEntryLookupIndexResult<TEntry>> duplicates)
            : base(entriesToInsert, duplicates)
        {
            EntriesToInsert = entriesToInsert.ToReadOnlyCollection();
            Duplicates = duplicates.ToReadOnlyCollection();
        }

        public new  IReadOnlyCollection<TEntry> EntriesToInsert { get; }

        public new IReadOnlyCollection<IDuplicateEntryLookupIndexResult<TEntry>> Duplicates { get; }

        /// <summary>
        /// Creates a result with an empty duplicate list, so IsValid is true.
        /// </summary>
        internal static InsertBatchEntryValidationResult<TEntry> CreateValid(IEnumerable<TEntry> entriesToInsert)
        {
            return new InsertBatchEntryValidationResult<TEntry>(entriesToInsert, Array.Empty<IDuplicateEntryLookupIndexResult<TEntry>>());
        }
    }
}
