/*
 * Holds the settings passed to inserts: an optional database transaction and validation settings.
 * Untyped options carry only the transaction and a Skip flag. The typed options add
 * StopOnFirstIssue and an issue resolver strategy. Converting untyped options to typed ones copies
 * the transaction and Skip and takes defaults for the rest. The registration-specific subclasses
 * reuse this conversion and expose their own validation type.
 */
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class InsertOptions<TEntry> where TEntry : Entry
    {
        public InsertOptions() : this(new InsertValidationOptions<TEntry>()) { }

        /// <summary>
        /// Only Skip survives the conversion, so StopOnFirstIssue is true and the strategy is Throw
        /// whatever the source held.
        /// </summary>
        public InsertOptions(InsertOptions options)
        {
            Transaction = options.Transaction;
            Validation = new InsertValidationOptions<TEntry>(options.Validation);
        }

        public InsertOptions(InsertValidationOptions<TEntry> validation)
        {
            Validation = validation;
            Transaction = null;
        }

        public InsertValidationOptions<TEntry> Validation { get; }

        public DbTransaction Transaction { get; set; }
    }

    internal class InsertValidationOptions<TEntry> where TEntry : Entry
    {
        /// <summary>
        /// By default validation runs, stops at the first issue and resolves issues with the Throw
        /// strategy.
        /// </summary>
        public InsertValidationOptions()
        {
            Skip = false;
            StopOnFirstIssue = true;
            IssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
        }

        /// <summary>
        /// Chaining to the parameterless constructor sets the defaults first, then Skip is
        /// overwritten from the source.
        /// </summary>
        public InsertValidationOptions(InsertValidationOptions options) : this()
        {
            Skip = options.Skip;
        }

        public bool Skip { get; set; }

        public bool StopOnFirstIssue { get; set; }

        public ValidationIssueResolverStrategyAlias IssueResolverStrategy { get; set; }
    }

    internal sealed class InsertValidationOptions
    {
        public InsertValidationOptions()
        {
            Skip = false;
        }

        public bool Skip { get; set; }
    }

    internal sealed class InsertOptions
    {
        public InsertOptions()
        {
            Validation = new InsertValidationOptions();
            Transaction = null;
        }

        public InsertValidationOptions Validation { get; }

        public DbTransaction Transaction { get; set; }
    }

    internal sealed class InsertRegistrationEntryOptions : InsertOptions<RegistrationEntry>
    {
        public InsertRegistrationEntryOptions() : this(new InsertRegistrationEntryValidationOptions())
        {
            // The same instance backs both the base and the hidden Validation property, so reads
            // through the base type see changes made here.
        }

        /// <summary>
        /// The chained constructor leaves Transaction null, so it is copied here afterwards.
        /// </summary>
        public InsertRegistrationEntryOptions(InsertOptions options) : this(new InsertRegistrationEntryValidationOptions(options.Validation))
        {
            Transaction = options.Transaction;
        }

        public InsertRegistrationEntryOptions(InsertRegistrationEntryValidationOptions validationOptions) : base(validationOptions)
        {
            // Stores the instance also handed to the base, so both Validation properties refer to
            // one object.
            Validation = validationOptions;
        }

        public new InsertRegistrationEntryValidationOptions Validation { get; }
    }

    internal sealed class InsertRegistrationEntryValidationOptions : InsertValidationOptions<RegistrationEntry>
    {
        public InsertRegistrationEntryValidationOptions() : base() { }

        public InsertRegistrationEntryValidationOptions(InsertValidationOptions options) : base(options) { }
    }
}
