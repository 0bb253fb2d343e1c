/*
 * Resolves duplicates found during a batch insert by accepting the ones that match and failing on
 * the rest. ResolveAsync runs the synchronous Resolve through Task.Run. For the
 * certificate-address index, the base class matches duplicates against the batch with
 * CertificateEntry.Equals and true. If that fails, Resolve throws
 * UniqueConstraintStorageException. Any other index gets the base class's default exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class ThrowDuplicateCertificateEntryResolverStrategy : ThrowDuplicateEntryResolverStrategy<CertificateEntry>
    {
        private readonly DatabaseContext databaseContext;
        
        internal ThrowDuplicateCertificateEntryResolverStrategy(DatabaseContext databaseContext)
        {
            this.databaseContext = databaseContext;
        }
        
        private DuplicateEntryResolverStrategyResolveResult<CertificateEntry> Resolve(IReadOnlyCollection<CertificateEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<CertificateEntry> duplicates)
        {
            DuplicateEntryResolverStrategyResolveResult<CertificateEntry> result;
            
            if (index == DuplicateEntryLookupIndex.CertificateAddress)
            {
                // When the base class reports failure, the next step throws, so result is returned
                // only after a successful match.
                if (!TryResolveEqualDuplicateEntries(entriesToInsert, duplicates, (x, y) => CertificateEntry.Equals(x, y, true), out result))
                {
                    // Only the first duplicate appears in the message. First would itself throw on
                    // an empty collection.
                    var entry = duplicates.First();
                    throw new UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu " + 
                                                               $"'{entry.GetType().Name}' s hodnotou '{entry.Address}'.");
                }
            }
            else
            {
                throw GetDefaultException(index);
            }

            return result;
        }

        protected override Task<DuplicateEntryResolverStrategyResolveResult<CertificateEntry>> ResolveAsync(IReadOnlyCollection<CertificateEntry> entriesToInsert, DuplicateEntryLookupIndex index,
            IReadOnlyCollection<CertificateEntry> duplicateEntries, CancellationToken cancellationToken)
        {
            // An exception thrown inside Resolve comes out when the returned task is awaited.
            return Task.Run(() => Resolve(entriesToInsert, index, duplicateEntries), cancellationToken);
        }

        protected override async Task<IReadOnlyCollection<CertificateEntry>> FetchEntriesByIdAsync(IEnumerable<int> ids, CancellationToken cancellationToken)
        {
            return await databaseContext.FindCertificatesByIdAsync(ids, cancellationToken).ConfigureAwait(false);
        }
    }
}
