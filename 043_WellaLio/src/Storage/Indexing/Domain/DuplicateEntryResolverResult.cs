/*
 * Carries the outcome of resolving duplicates for a set of entries: the entries to insert, the
 * duplicate lookups found, and the entries to delete. A non-generic base exposes these as plain
 * Entry collections. The generic subclass hides each property with a typed one and passes the same
 * arguments to the base, so both views hold matching data. Both types offer an Empty singleton,
 * and the typed one can require that no duplicates were found.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class DuplicateEntryResolverResult
    {
        /// <summary>
        /// Shared result holding three empty collections, so code reading it meets no null.
        /// </summary>
        internal static DuplicateEntryResolverResult Empty { get; } = new DuplicateEntryResolverResult();

        protected DuplicateEntryResolverResult()
        {
            this.EntriesToInsert = Array.Empty<Entry>().ToReadOnlyCollection();
            this.Duplicates = Array.Empty<IDuplicateEntryLookupIndexResult>().ToReadOnlyCollection();
            this.EntriesToDelete = Array.Empty<Entry>().ToReadOnlyCollection();
        }

        internal DuplicateEntryResolverResult(IEnumerable<Entry> entriesToInsert, IEnumerable<IDuplicateEntryLookupIndexResult> duplicates,
            IEnumerable<Entry> entriesToDelete)
        {
            // The null-conditional calls mean a null argument leaves the matching property null,
            // unlike Empty.
            this.EntriesToInsert = entriesToInsert?.ToReadOnlyCollection();
            this.Duplicates = duplicates?.ToReadOnlyCollection();
            this.EntriesToDelete = entriesToDelete?.ToReadOnlyCollection();
        }

        public IReadOnlyCollection<Entry> EntriesToInsert { get; }

        public IReadOnlyCollection<IDuplicateEntryLookupIndexResult> Duplicates { get; }

        public IReadOnlyCollection<Entry> EntriesToDelete { get; }
    }

    internal class DuplicateEntryResolverResult<TEntry> : DuplicateEntryResolverResult where TEntry : Entry
    {
        /// <summary>
        /// Hides the base Empty; the implicit call to the protected base constructor leaves the
        /// untyped view empty too.
        /// </summary>
        internal new static DuplicateEntryResolverResult<TEntry> Empty { get; } = new DuplicateEntryResolverResult<TEntry>();

        private DuplicateEntryResolverResult()
        {
            this.EntriesToInsert = Array.Empty<TEntry>().ToReadOnlyCollection();
            this.Duplicates = Array.Empty<DuplicateEntryLookupIndexResult<TEntry>>().ToReadOnlyCollection();
            this.EntriesToDelete = Array.Empty<TEntry>().ToReadOnlyCollection();
        }

        /// <summary>
        /// Shorthand for a result with nothing duplicated and nothing to delete.
        /// </summary>
        internal DuplicateEntryResolverResult(IEnumerable<TEntry> entriesToInsert)
             : this(entriesToInsert,
                   Array.Empty<IDuplicateEntryLookupIndexResult<TEntry>>(),
                   Array.Empty<TEntry>())
        { }

        /// <summary>
        /// Forwarding the same arguments to the base keeps the untyped properties in step with the
        /// typed ones set below.
        /// </summary>
        internal DuplicateEntryResolverResult(IEnumerable<TEntry> entriesToInsert, IEnumerable<IDuplicateEntryLookupIndexResult<TEntry>> duplicates,
            IEnumerable<TEntry> entriesToDelete)
            : base(entriesToInsert, duplicates, entriesToDelete)
        {
            this.EntriesToInsert = entriesToInsert?.ToReadOnlyCollection();
            this.Duplicates = duplicates?.ToReadOnlyCollection();
            this.EntriesToDelete = entriesToDelete?.ToReadOnlyCollection();
        }

        public new IReadOnlyCollection<TEntry> EntriesToInsert { get; }

        public new IReadOnlyCollection<IDuplicateEntryLookupIndexResult<TEntry>> Duplicates { get; }

        public new IReadOnlyCollection<TEntry> EntriesToDelete { get; }

        internal void EnsureNoneDuplicates()
        {
            // Reads the typed Duplicates, so it needs a non-null duplicates argument; a count of
            // one or more raises StorageException.
            if (this.Duplicates.Count > 0)
            {
                throw new StorageException("Bolo nájdených viacero duplicitných záznamov.");
            }
        }
    }
}
