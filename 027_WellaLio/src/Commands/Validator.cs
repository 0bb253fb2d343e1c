/*
 * Pairs a set of validation options with an optional database transaction.
 */
using System;
using Exchange;
using ExpressionNames;

namespace Commands;

internal class Validator<TEntry> where TEntry : StorageEntry {
    /* START Fields */
    private readonly ValidationOptions<TEntry> validation;
    private System.Data.Common.DbTransaction transaction;
    /* END Fields */

    /* START Constructors */
    public Validator() : this(new ValidationOptions<TEntry>()) { }
    public Validator(ValidationOptions<TEntry> options) {
        // Keeps the given options object itself, so later changes to it show through Validation;
        // the transaction starts null.
        validation = options;
        Transaction = null;
    }
    public Validator(ValidationScope<TEntry> scope) {
        if (scope == null)
            throw new ArgumentNullException(Strings.fx());
        // Unlike the options constructor, this one copies the scope's options, so later edits to
        // them do not reach this validator, while the scope's transaction is taken as is.
        validation = new ValidationOptions<TEntry>(scope.Validation);
        Transaction = scope.Transaction;
    }
    /* END Constructors */

    /* START Properties */
    public ValidationOptions<TEntry> Validation => validation;
    public System.Data.Common.DbTransaction Transaction {
        get => transaction;
        set => transaction = value;
    }
    /* END Properties */
}
