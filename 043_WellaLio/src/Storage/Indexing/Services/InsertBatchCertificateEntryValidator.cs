/*
 * Checks a batch of certificate entries about to be inserted against the certificates in a query
 * source, looking for matching addresses. The helper does the search and the grouping. This class
 * only tags each group with the certificate-address index, so that a resolver strategy can later
 * decide how to handle it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class InsertBatchCertificateEntryValidator : InsertBatchEntryValidator<CertificateEntry>
    {
        /// <summary>
        /// This is the query source searched for existing certificates. It is supplied by the
        /// caller and queried only when duplicates are looked up.
        /// </summary>
        private readonly IQueryable<Certificate> certificates;

        public InsertBatchCertificateEntryValidator(IQueryable<Certificate> certificates)
        {
            this.certificates = certificates;
        }

        protected override async Task<IEnumerable<DuplicateEntryLookupIndexResult<CertificateEntry>>> LookupDuplicatesAsync(IEnumerable<CertificateEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            var result = new List<DuplicateEntryLookupIndexResult<CertificateEntry>>();

            var groupedDuplicates =
                await DuplicateEntryLookupHelper.GetEntryPointersWithDuplicateAddressAsync<CertificateEntry, Certificate>(certificates, entriesToInsert, options, cancellationToken)
                    .ConfigureAwait(false);

            foreach (var duplicateEntryGroup in groupedDuplicates)
            {
                var duplicateEntryLookupResult = new DuplicateEntryLookupIndexResult<CertificateEntry>(DuplicateEntryLookupIndex.CertificateAddress, duplicateEntryGroup);

                result.Add(duplicateEntryLookupResult);
            }

            // An empty list means the helper returned no address groups for this batch.
            return result;
        }
    }
}
