using System;
using System.Collections.Generic;
using WellaLio;

namespace Exchange;

/* START Class One */

internal class EntryValidationResult<TEntry> : Commands.ValidationResult where TEntry : StorageEntry {
    /* START Fields */
    private readonly IReadOnlyCollection<TEntry> entriesToInsert;
    /// <summary>
    /// Holds groups of conflicting entries; empty for results built through FromEntries or the
    /// parameterless constructor.
    /// </summary>
    private readonly IReadOnlyCollection<EntryGroup<TEntry>> duplicates;
    /* END Fields */

    /* START Constructors */
    internal EntryValidationResult() : this(Array.Empty<TEntry>(), Array.Empty<EntryGroup<TEntry>>()) { }
    internal EntryValidationResult(IEnumerable<TEntry> entries, IEnumerable<EntryGroup<TEntry>> groups) : base(entries, groups) {
        // Snapshots both sequences at construction, so callers may reuse or change their source
        // lists afterwards.
        entriesToInsert = entries.ToReadOnlyCollection();
        duplicates = groups.ToReadOnlyCollection();
    }
    /* END Constructors */

    /* START Properties */
    public IReadOnlyCollection<TEntry> EntriesToInsert => entriesToInsert;
    public IReadOnlyCollection<EntryGroup<TEntry>> Duplicates => duplicates;
    /* END Properties */

    /* START Static Methods */
    internal static EntryValidationResult<TEntry> FromEntries(IEnumerable<TEntry> entries) => new(entries, Array.Empty<EntryGroup<TEntry>>());
    /* END Static Methods */

    /* START Static Properties */
    internal static EntryValidationResult<TEntry> Valid => valid;
    /* END Static Properties */

    /* START ValueHolders */
    private static readonly EntryValidationResult<TEntry> valid = new();
    /* END ValueHolders */
}

/* END Class One */
