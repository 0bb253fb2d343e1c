/*
 * Records the outcome of a storage change as five entry collections (to insert, inserted, skipped,
 * replaced, deleted) plus the validation results behind them. Every collection is set once in the
 * constructor and after that is only read through the matching property. A shared Empty instance,
 * built from empty sequences, stands for a change that touched nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio;
using Exchange;
using WellaLio.Core.Validation;

namespace Commands;

/* START Class One */

internal class ChangeSet {
    /* START Fields */
    private readonly IReadOnlyCollection<StorageEntry> toInsert;
    private readonly IReadOnlyCollection<StorageEntry> insertedEntries;
    private readonly IReadOnlyCollection<StorageEntry> skippedEntries;
    private readonly IReadOnlyCollection<StorageEntry> replacedEntries;
    private readonly IReadOnlyCollection<StorageEntry> deletedEntries;
    private readonly IReadOnlyCollection<ValidationResult> validationResults;
    /* END Fields */

    /* START Constructors */
    private ChangeSet() : this(Enumerable.Empty<StorageEntry>(), Enumerable.Empty<StorageEntry>(), Enumerable.Empty<StorageEntry>(), Enumerable.Empty<StorageEntry>(), Enumerable.Empty<StorageEntry>(), Array.Empty<ValidationResult>()) { }
    /// <summary>
    /// The parameter order insert, inserted, skipped, replaced, deleted matches the base call in
    /// the typed subclass. The five entry parameters share one type, so the compiler cannot catch
    /// two swapped arguments, which would silently move entries into the wrong category.
    /// </summary>
    internal ChangeSet(IEnumerable<StorageEntry> insert, IEnumerable<StorageEntry> inserted, IEnumerable<StorageEntry> skipped, IEnumerable<StorageEntry> replaced, IEnumerable<StorageEntry> deleted, IEnumerable<ValidationResult> results) {
        toInsert = insert.ToReadOnlyCollection();
        insertedEntries = inserted.ToReadOnlyCollection();
        skippedEntries = skipped.ToReadOnlyCollection();
        replacedEntries = replaced.ToReadOnlyCollection();
        deletedEntries = deleted.ToReadOnlyCollection();
        validationResults = results.ToReadOnlyCollection();
    }
    /* END Constructors */

    /* START Properties */
    public IReadOnlyCollection<StorageEntry> Insert => toInsert;
    /// <summary>
    /// These properties return the stored collections themselves, so every read gives back the same
    /// object.
    /// </summary>
    public IReadOnlyCollection<StorageEntry> Inserted => insertedEntries;
    public IReadOnlyCollection<StorageEntry> Skipped => skippedEntries;
    public IReadOnlyCollection<StorageEntry> Replaced => replacedEntries;
    public IReadOnlyCollection<StorageEntry> Deleted => deletedEntries;
    public IReadOnlyCollection<ValidationResult> ValidationResults => validationResults;
    /* END Properties */

    /* START Static Properties */
    internal static ChangeSet Empty => empty;
    /* END Static Properties */

    /* START ValueHolders */
    private static readonly ChangeSet empty = new();
    /* END ValueHolders */
}

/* END Class One */
