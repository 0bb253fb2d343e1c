/*
 * Plugs certificate-specific duplicate handling into the generic batch-insert issue resolvers. The
 * throwing resolver is built on ThrowDuplicateCertificateEntryResolverStrategy and the default one
 * on DefaultDuplicateCertificateEntryResolverStrategy, and both get the same DatabaseContext. For
 * the certificate-address index, the default strategy first loads the stored certificates that the
 * duplicate pointers refer to. It then passes them, with the batch, to the base class's
 * address-duplicate resolution.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class ThrowInsertBatchCertificateEntryValidationIssueResolverStrategy : ThrowInsertBatchValidationIssueResolverStrategy<CertificateEntry>
    {
        internal ThrowInsertBatchCertificateEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
            : base(new ThrowDuplicateCertificateEntryResolverStrategy(databaseContext))
        {
        }
    }
    
    internal sealed class DefaultInsertBatchCertificateEntryValidationIssueResolverStrategy : DefaultInsertBatchValidationIssueResolverStrategy<CertificateEntry>
    {
        public DefaultInsertBatchCertificateEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
            : base(new DefaultDuplicateCertificateEntryResolverStrategy(databaseContext))
        {
        }
    }
    
    internal sealed class DefaultDuplicateCertificateEntryResolverStrategy : DefaultDuplicateEntryResolverStrategy<CertificateEntry>
    {
        private readonly DatabaseContext databaseContext;
        
        internal DefaultDuplicateCertificateEntryResolverStrategy(DatabaseContext databaseContext)
        {
            this.databaseContext = databaseContext;
        }
        
        /// <summary>
        /// The entries arrive as pointers rather than loaded rows, so they must be fetched before
        /// anything can be compared.
        /// </summary>
        protected override async Task<DuplicateEntryResolverStrategyResolveResult<CertificateEntry>> ResolveAsync(IReadOnlyCollection<CertificateEntry> entriesToInsert, 
            DuplicateEntryLookupIndex index, IReadOnlyCollection<IEntryPointer<CertificateEntry>> entries, CancellationToken cancellationToken)
        {
            if (index == DuplicateEntryLookupIndex.CertificateAddress)
            {
                // FetchEntriesAsync turns the pointers into stored certificates by calling
                // FindCertificatesByIdAsync on the shared context.
                var entriesToResolve = await entries
                    .FetchEntriesAsync(databaseContext.FindCertificatesByIdAsync, cancellationToken)
                    .ConfigureAwait(false);

                // The lambda is the equality rule the base class uses to decide whether a stored
                // certificate matches an incoming one, through CertificateEntry.Equals with its
                // third argument true.
                return ResolveEntriesWithDuplicateAddress(entriesToInsert, entriesToResolve, (x, y) => CertificateEntry.Equals(x, y, true));
            }
            
            throw new NotImplementedException();
        }
    }
}
