/*
 * Holds the outcome of one duplicate lookup: the index that found the clash and pointers to the
 * entries sharing its key. Each constructor chain ends in the IList overload, which stores a
 * read-only collection built from the list and throws ArgumentNullException on null. The
 * single-entry constructors wrap the pointer in a one-item list. The generic subclass passes its
 * list to the base and also keeps a typed collection.
 */
namespace WellaLio.Storage.Indexing.Domain;

using Core.Extensions;

internal class DuplicateEntryLookupIndexResult : IDuplicateEntryLookupIndexResult {
    internal DuplicateEntryLookupIndexResult(DuplicateEntryLookupIndex index, IEntryPointer<Entry> entry)
        : this(index, new List<IEntryPointer<Entry>>(1) { entry }) {
        // This check runs after the chained constructor, so a null pointer first lands in a
        // one-item list before the exception is thrown.
        if (entry is null) {
            throw new ArgumentNullException(nameof(entry));
        }
    }

    internal DuplicateEntryLookupIndexResult(DuplicateEntryLookupIndex index, IEnumerable<IEntryPointer<Entry>> entries) : this(index, entries?.ToList()) { }
    internal DuplicateEntryLookupIndexResult(DuplicateEntryLookupIndex index, IList<IEntryPointer<Entry>> entries) {
        Index = index;

        var localEntries = entries?.ToReadOnlyCollection();
        if (localEntries is null) {
            throw new ArgumentNullException(nameof(entries));
        }

        Entries = localEntries;
    }

    public DuplicateEntryLookupIndex Index { get; }
    public IReadOnlyCollection<IEntryPointer<Entry>> Entries { get; }
}

internal sealed class DuplicateEntryLookupIndexResult<TEntry> : DuplicateEntryLookupIndexResult, IDuplicateEntryLookupIndexResult<TEntry>
    where TEntry : Entry {
    internal DuplicateEntryLookupIndexResult(DuplicateEntryLookupIndex index, IEntryPointer<TEntry> entry) : this(index, new List<IEntryPointer<TEntry>>(1) { entry }) {
        if (entry is null) {
            throw new ArgumentNullException(nameof(entry));
        }
    }

    internal DuplicateEntryLookupIndexResult(DuplicateEntryLookupIndex index, IEnumerable<IEntryPointer<TEntry>> entries) : this(index, entries?.ToList()) { }
    internal DuplicateEntryLookupIndexResult(DuplicateEntryLookupIndex index, IList<IEntryPointer<TEntry>> entries) : base(index, entries) {
        var localEntries = entries?.ToReadOnlyCollection();
        if (localEntries is null) {
            throw new ArgumentNullException(nameof(entries));
        }

        Entries = localEntries;
    }

    /// <summary>
    /// Hides the base Entries with the typed pointers; code holding the object as the base class
    /// reads the untyped collection.
    /// </summary>
    public new IReadOnlyCollection<IEntryPointer<TEntry>> Entries { get; }
}
