/*
 * Batch insert options for registration entries. Every constructor chains into the one taking
 * validation options, which sets the base and the shadowing Validation to one object.
 */
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class InsertBatchRegistrationEntryOptions : InsertBatchOptions<RegistrationEntry>
    {
        #region Constructors

        public InsertBatchRegistrationEntryOptions() :
            this(new InsertBatchRegistrationEntryValidationOptions())
        {
        }

        public InsertBatchRegistrationEntryOptions(InsertRegistrationEntryOptions options) :
            this(new InsertBatchRegistrationEntryValidationOptions(options.Validation))
        {
            // The chained constructor always leaves Transaction null, so the caller's transaction
            // must be copied here afterwards.
            this.Transaction = options.Transaction;
        }

        public InsertBatchRegistrationEntryOptions(InsertBatchRegistrationEntryValidationOptions validationOptions) :
            base(validationOptions)
        {
            // The same object has already been given to the base constructor, so both views of
            // Validation stay in step.
            this.Validation = validationOptions;
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Shadows the base property; the same instance backs both, so code holding the base
        /// type reads these settings too.
        /// </summary>
        public new InsertBatchRegistrationEntryValidationOptions Validation { get; }

        #endregion Properties
    }
}
