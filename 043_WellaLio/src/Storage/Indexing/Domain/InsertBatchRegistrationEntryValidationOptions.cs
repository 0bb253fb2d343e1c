/*
 * Validation options for registration-entry batches, built from defaults or from
 * registration-specific single-insert options.
 */
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class InsertBatchRegistrationEntryValidationOptions : InsertBatchEntryValidationOptions<RegistrationEntry>
    {
        #region Constructors

        public InsertBatchRegistrationEntryValidationOptions() { }

        public InsertBatchRegistrationEntryValidationOptions(InsertRegistrationEntryValidationOptions options) :
            base(options)
        {
            // After the base constructor has copied the shared switches, the strategy is assigned
            // again from the registration options.
            this.IssueResolverStrategy = options.IssueResolverStrategy;
        }

        #endregion Constructors
    }
}
