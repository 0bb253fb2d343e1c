using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    /// <summary>
    /// Exposes registration-specific validation options through a hidden Validation property.
    /// </summary>
    internal sealed class InsertBatchRegistrationEntryOptions : InsertBatchOptions<RegistrationEntry>
    {
        #region Constructors

        public InsertBatchRegistrationEntryOptions()
        {
            this.Validation = new InsertBatchRegistrationEntryValidationOptions();
        }

        public InsertBatchRegistrationEntryOptions(InsertRegistrationEntryOptions options) :
            base(options)
        {
            this.Validation = new InsertBatchRegistrationEntryValidationOptions(options.Validation);
        }

        public InsertBatchRegistrationEntryOptions(InsertBatchRegistrationEntryValidationOptions validationOptions) :
            base(validationOptions)
        {
            this.Validation = validationOptions;
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Shadows the base property; code holding the base type reads the base Validation, not
        /// this one.
        /// </summary>
        public new InsertBatchRegistrationEntryValidationOptions Validation { get; }

        #endregion Properties
    }
}
