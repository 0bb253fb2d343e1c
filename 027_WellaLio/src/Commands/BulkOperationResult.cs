/*
 * Carries the outcome of one storage write: the entry offered for insertion, the entries that were
 * inserted, skipped, replaced or deleted, and any validation results. All of them are set in the
 * constructor and exposed read-only.
 */
using System.Collections.Generic;
using Exchange;
using WellaLio;
using WellaLio.Core.Validation;

namespace Commands
{
    internal class BulkOperationResult
    {
        readonly StorageEntry insert;
        readonly StorageEntry inserted;
        readonly StorageEntry skipped;
        readonly StorageEntry replaced;
        readonly StorageEntry deleted;
        readonly IReadOnlyCollection<ValidationResult> validationResults;

        public BulkOperationResult(StorageEntry insert, StorageEntry inserted, StorageEntry skipped, StorageEntry replaced, StorageEntry deleted, IEnumerable<ValidationResult> results)
        {
            this.insert = insert;
            this.inserted = inserted;
            this.skipped = skipped;
            this.replaced = replaced;
            this.deleted = deleted;
            // A null results sequence leaves ValidationResults null rather than empty.
            validationResults = results?.ToReadOnlyCollection();
        }

        public StorageEntry Insert => insert;

        public StorageEntry Inserted => inserted;

        public StorageEntry Skipped => skipped;

        public StorageEntry Replaced => replaced;

        public StorageEntry Deleted => deleted;

        public IReadOnlyCollection<ValidationResult> ValidationResults => validationResults;
    }
}
