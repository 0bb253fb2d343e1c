/*
 * Bundles the validation options for one entry type with an optional database transaction.
 */
using System.Data.Common;
using Exchange;

namespace Commands
{
    internal class ValidationScope<T> where T : StorageEntry
    {
        readonly ValidationOptions<T> validation;

        DbTransaction transaction;

        public ValidationScope() : this(new ValidationOptions<T>())
        { }

        public ValidationScope(PrintOptions options)
        {
            // Takes the transaction from the print options and builds its own validation options
            // from theirs.
            Transaction = options.Transaction;
            validation = new ValidationOptions<T>(options.Validation);
        }

        public ValidationScope(ValidationOptions<T> options)
        {
            validation = options;
            // Without print options, there is no transaction until one is assigned.
            Transaction = null;
        }

        public ValidationOptions<T> Validation => validation;

        public DbTransaction Transaction { get => transaction; set => transaction = value; }
    }
}
