/*
 * Bundles a validation result with the storage change set built from it, for one entry type. Both
 * factory methods build that change set with FromInserts: one from the EntriesToInsert of a result
 * that must already be valid, the other from raw entries wrapped as a result with no duplicate
 * groups.
 */
using System;
using System.Collections.Generic;
using ExpressionNames;

namespace Exchange;

/* START Class One */

internal class ValidationOutcome<TEntry> : Commands.OperationOutcome where TEntry : StorageEntry {
    /* START Fields */
    private readonly EntryValidationResult<TEntry> validationResult;
    private readonly Storage.ChangeSet<TEntry> delta;
    /* END Fields */

    /* START Constructors */
    private ValidationOutcome() : this(EntryValidationResult<TEntry>.Valid, Storage.ChangeSet<TEntry>.Empty) { }
    internal ValidationOutcome(EntryValidationResult<TEntry> result, Storage.ChangeSet<TEntry> changes) : base(result, changes) {
        validationResult = result;
        delta = changes;
    }
    /* END Constructors */

    /* START Properties */
    public EntryValidationResult<TEntry> ValidationResult => validationResult;
    public Storage.ChangeSet<TEntry> Delta => delta;
    /* END Properties */

    /* START Static Properties */
    internal static ValidationOutcome<TEntry> Empty => empty;
    /* END Static Properties */

    /* START Static Methods */
    internal static ValidationOutcome<TEntry> Create(EntryValidationResult<TEntry> result) {
        // Only a valid result may become an outcome; an invalid one throws ArgumentException
        // before any change set is built.
        if (!result.IsValid)
            throw new ArgumentException(Strings.uS(), Strings.oI());
        Storage.ChangeSet<TEntry> changes = Storage.ChangeSet<TEntry>.FromInserts(result.EntriesToInsert);
        return new ValidationOutcome<TEntry>(result, changes);
    }
    internal static ValidationOutcome<TEntry> Create(IEnumerable<TEntry> entries) {
        // Performs no validation here: the result is built straight from the entries with no
        // duplicate groups, and the same entries also go to FromInserts.
        EntryValidationResult<TEntry> result = EntryValidationResult<TEntry>.FromEntries(entries);
        Storage.ChangeSet<TEntry> changes = Storage.ChangeSet<TEntry>.FromInserts(entries);
        return new ValidationOutcome<TEntry>(result, changes);
    }
    /* END Static Methods */

    /* START ValueHolders */
    private static readonly ValidationOutcome<TEntry> empty = new ValidationOutcome<TEntry>();
    /* END ValueHolders */
}

/* END Class One */
