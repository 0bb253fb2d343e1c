/*
 * A strongly typed change set for one entry type. It passes its sequences up to the untyped
 * ChangeSet and also keeps its own typed collections, so callers get TEntry items and typed
 * validation results without casting. BuildResult turns a change set holding at most one entry per
 * category into a single-entry operation result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio;
using ExpressionNames;

namespace Exchange;

/* START Class One */

internal sealed class TypedChangeSet<TEntry> : Commands.ChangeSet where TEntry : StorageEntry {
    /* START Fields */
    private static readonly IEnumerable<TEntry> none;
    private readonly IReadOnlyCollection<TEntry> toInsert;
    private readonly IReadOnlyCollection<TEntry> insertedEntries;
    private readonly IReadOnlyCollection<TEntry> skippedEntries;
    private readonly IReadOnlyCollection<TEntry> replacedEntries;
    private readonly IReadOnlyCollection<TEntry> deletedEntries;
    private readonly IReadOnlyCollection<EntryValidationResult<TEntry>> validationResults;
    private static readonly TypedChangeSet<TEntry> empty;
    /* END Fields */

    /* START Constructors */
    private TypedChangeSet() : this(none, none, none, none, none, Array.Empty<EntryValidationResult<TEntry>>()) { }
    /// <summary>
    /// The sequences reach the base constructor as IEnumerable&lt;StorageEntry&gt; and
    /// IEnumerable&lt;ValidationResult&gt; through interface covariance, and each one is also
    /// turned into a typed collection here. A null argument leaves the typed field null.
    /// </summary>
    internal TypedChangeSet(IEnumerable<TEntry> insert, IEnumerable<TEntry> inserted, IEnumerable<TEntry> skipped, IEnumerable<TEntry> replaced, IEnumerable<TEntry> deleted, IEnumerable<EntryValidationResult<TEntry>> results) : base(insert, inserted, skipped, replaced, deleted, results) {
        toInsert = insert?.ToReadOnlyCollection();
        insertedEntries = inserted?.ToReadOnlyCollection();
        skippedEntries = skipped?.ToReadOnlyCollection();
        replacedEntries = replaced?.ToReadOnlyCollection();
        deletedEntries = deleted?.ToReadOnlyCollection();
        validationResults = results?.ToReadOnlyCollection();
    }
    /* END Constructors */

    /* START Properties */
    public IReadOnlyCollection<TEntry> Insert => toInsert;
    /// <summary>
    /// These hide the base properties of the same names, so code that holds this object as a
    /// Commands.ChangeSet reads the base collections instead.
    /// </summary>
    public IReadOnlyCollection<TEntry> Inserted => insertedEntries;
    public IReadOnlyCollection<TEntry> Skipped => skippedEntries;
    public IReadOnlyCollection<TEntry> Replaced => replacedEntries;
    public IReadOnlyCollection<TEntry> Deleted => deletedEntries;
    public IReadOnlyCollection<EntryValidationResult<TEntry>> ValidationResults => validationResults;
    /* END Properties */

    /* START Static Properties */
    internal static TypedChangeSet<TEntry> Empty => empty;
    /* END Static Properties */

    /* START Methods */
    internal TypedBulkOperationResult<TEntry> BuildResult() {
        // At most one entry may be pending insert. The other categories go through
        // SingleOrDefault, which gives the default value for an empty collection and throws for
        // more than one. For example, one inserted entry and nothing else yields a result with
        // null skipped, replaced and deleted slots.
        if (Insert.Count > 1)
            throw new InvalidOperationException(Strings.us());
        TEntry insert = Insert.SingleOrDefault();
        TEntry inserted = Inserted.SingleOrDefault();
        TEntry skipped = Skipped.SingleOrDefault();
        TEntry replaced = Replaced.SingleOrDefault();
        TEntry deleted = Deleted.SingleOrDefault();
        return new TypedBulkOperationResult<TEntry>(insert, inserted, skipped, replaced, deleted, ValidationResults);
    }
    /* END Methods */

    /* START ValueHolders */
    static TypedChangeSet() {
        // none must be assigned before empty, because the private constructor reads it. In the
        // other order that constructor would receive null for every entry sequence.
        none = Enumerable.Empty<TEntry>();
        empty = new();
    }
    /* END ValueHolders */
}

/* END Class One */
