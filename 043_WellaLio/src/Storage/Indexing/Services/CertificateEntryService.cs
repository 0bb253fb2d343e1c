/*
 * Reads and writes certificate entries. Each public method opens its own database context from the
 * factory and disposes it on return. Queries filter by date and cash register code, find last
 * addresses and memory pointers, and list distinct register codes. An insert validates the
 * entries, resolves issues into a delta, batch-deletes replaced rows, adds new rows and saves
 * inside one transaction. It then copies the generated ids back onto the caller's entries.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Domain.Entities.Extensions;
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;
using Entities = WellaLio.Storage.Indexing.Domain.Entities;
using DatabaseContext = WellaLio.Storage.Indexing.Domain.DatabaseContext;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class CertificateEntryService : EntryService
    {
        #region Members

        /// <summary>
        /// One provider per service instance maps a strategy alias to a concrete resolver strategy
        /// for a given context.
        /// </summary>
        private readonly CertificateEntryValidationIssueResolverStrategyProvider strategyProvider;
        private readonly IDatabaseContextFactory contextFactory;

        #endregion Members




        public CertificateEntryService(IDatabaseContextFactory contextFactory)
        {
            strategyProvider = new CertificateEntryValidationIssueResolverStrategyProvider();
            this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
        }


        /// <summary>
        /// Both filters are optional; with neither set, every certificate is loaded.
        /// </summary>
        public async Task<IReadOnlyList<CertificateEntry>> FindCertificatesAsync(CertificateRecordFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            using var db = contextFactory.Create();
            var query = db.Certificates
                .AsQueryable();

            if(filter.Date != null)
            {
                query = query.WithDate(filter.Date);
            }

            if(filter.CashRegisterCode != null)
            {
                query = query.WithCashRegisterCode(filter.CashRegisterCode);
            }

            // The rows are materialised first, and the conversion and descending sort by Address
            // run in memory.
            var certificateEntries = (await query.ToListAsync(cancellationToken).ConfigureAwait(false))
                .Select(i => i.ToCertificateEntry())
                .OrderByDescending(i => i.Address);

            return certificateEntries.ToReadOnlyCollection();
        }



        public async Task<uint?> FindLastAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();
            var address = await db.Certificates.FindLastAddressAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

            return address;
        }


        public async Task<CertificateEntry> FindFirstCertificateAsync(CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();
            // No ordering is applied, so the row returned is whichever the query yields first.
            // Null means the table is empty.
            var certificate = (await db.Certificates.FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false))?.ToCertificateEntry();

            return certificate;
        }


        public async Task<IReadOnlyCollection<ORPCode>> GetCashRegisterCodesAsync(CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();
            // Distinct is applied in the database, and each code string is wrapped as an ORPCode
            // in memory.
            var codes = (await db.Certificates.Select(i => i.CashRegisterCode).Distinct().ToListAsync(cancellationToken).ConfigureAwait(false))
                .Select((string cashRegisterCode) => new ORPCode(cashRegisterCode))
                .ToList();

            return codes.AsReadOnly();
        }



        /// <summary>
        /// Returns at most one certificate per cash register code. With a code, a single query,
        /// optionally narrowed by date, picks the latest. Without one, the method recurses once per
        /// known code.
        /// </summary>
        public async Task<IReadOnlyList<CertificateEntry>> FindLatestCertificatesAsync(CertificateRecordFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            using var db = contextFactory.Create();
            var latestCertificates = new List<CertificateEntry>();

            if (filter.CashRegisterCode != null)
            {
                var query = db.Certificates
                    .AsQueryable();

                if (filter.Date != null)
                {
                    query = query.WithDate(filter.Date);
                }

                var latestCertificate = await query.FindLatestByCashRegisterCodeAsync(filter.CashRegisterCode, cancellationToken)
                    .ConfigureAwait(false);
                var certificateEntry = latestCertificate?.ToCertificateEntry();

                // A code with no matching certificate adds nothing, so the list can be shorter
                // than the number of codes.
                if (latestCertificate != null)
                {
                    latestCertificates.Add(certificateEntry);
                }
            }
            else
            {
                IEnumerable<ORPCode> cashRegisterCodes = await db.Certificates
                    .GetAllCashRegisterCodesAsync(cancellationToken).ConfigureAwait(false);

                foreach (ORPCode cashRegisterCode in cashRegisterCodes)
                {
                    // The filter is cloned so that setting the code does not change the caller's
                    // filter. The recursive call therefore takes the code branch, opening its own
                    // context while this one stays open.
                    var subFilter = filter.DeepClone();
                    subFilter.CashRegisterCode = cashRegisterCode;

                    var latestCertificatesForCashRegisterCode = await FindLatestCertificatesAsync(subFilter, cancellationToken)
                        .ConfigureAwait(false);

                    latestCertificates.AddRange(latestCertificatesForCashRegisterCode);
                }
            }

            return latestCertificates.AsReadOnly();
        }

        public override async Task<WormMemoryPointer?> FindLastMemoryPointerAsync(CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();
            var lastMemoryPointer = await db.Certificates.FindLastMemoryPointerAsync(cancellationToken)
                .ConfigureAwait(false);

            return lastMemoryPointer;
        }


        public async Task<InsertResult<CertificateEntry>> InsertAsync(
            CertificateEntry entry,
            InsertOptions<CertificateEntry> options,
            CancellationToken cancellationToken)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            if (options == null)
                throw new ArgumentNullException(nameof(options));

            // A single entry goes through the batch path as a list of one, and ToInsertResult
            // unwraps it.
            var entriesToInsert = new List<CertificateEntry>(1) { entry };

            var batchOptions = new InsertBatchOptions<CertificateEntry>(options);
            var batchResult = await InsertAsync(entriesToInsert, batchOptions, cancellationToken).ConfigureAwait(false);
            var insertResult = batchResult.ToInsertResult();

            return insertResult;
        }


        public async Task<InsertBatchResult<CertificateEntry>> InsertAsync(
            IEnumerable<CertificateEntry> entries,
            InsertBatchOptions<CertificateEntry> options,
            CancellationToken cancellationToken)
        {
            if (entries == null)
                throw new ArgumentNullException(nameof(entries));

            if (options == null)
                throw new ArgumentNullException(nameof(options));

            // An empty batch returns the shared Empty result without opening a context.
            if (!entries.Any())
                return InsertBatchResult<CertificateEntry>.Empty;

            using var db = contextFactory.Create();

            // Without a caller transaction, a local one wraps the delete below and SaveChanges in
            // one unit, so a failure between them cannot leave deletions applied without the inserts.
            var transaction = options.Transaction;
            // Enlists this context in the caller's transaction. Commit then belongs to the caller,
            // and none is issued below.
            if (transaction != null)
                await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);

            using var localTransaction = transaction == null
                ? await db.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false)
                : null;

            InsertBatchEntryValidationIssueResolverResult<CertificateEntry> issueResolverResult;
            // With validation skipped, every entry is inserted and nothing is deleted.
            if (!options.Validation.Skip)
            {
                issueResolverResult = await ResolveValidationIssuesAsync(db, entries, options.Validation, cancellationToken)
                    .ConfigureAwait(false);
            }
            else
            {
                issueResolverResult = InsertBatchEntryValidationIssueResolverResult<CertificateEntry>.CreateValid(entries);
            }

            // Maps each new database row to the entry it came from, so generated ids can be
            // written back after saving.
            var certificateCertificateEntryMap = issueResolverResult.Delta.Insert.ToDictionary(i => new Entities.Certificate(i), i => i);
            // Lazy projection of the ids to remove, translated when the delete query below runs.
            var deleteIds = issueResolverResult.Delta.Delete.Select(i => i.Id);

            // The bulk delete runs straight against the database rather than through change
            // tracking, which is why it needs the surrounding transaction.
            await db.Certificates
                .Where(i => deleteIds.Contains(i.Id))
                .BatchDeleteAsync(cancellationToken)
                .ConfigureAwait(false);

            await db.Certificates
                .AddRangeAsync(certificateCertificateEntryMap.Keys, cancellationToken)
                .ConfigureAwait(false);

            await db.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            // Only a transaction this method began is committed; a caller's transaction is left
            // open.
            if (localTransaction != null)
                await localTransaction.CommitAsync(cancellationToken).ConfigureAwait(false);

            foreach (var keyValuePair in certificateCertificateEntryMap)
            {
                // Once SaveChanges has filled in the database-generated keys, each source entry
                // receives its row's id.
                keyValuePair.Value.Id = keyValuePair.Key.Id;
            }

            return InsertBatchResult.Create(issueResolverResult);
        }


        /// <summary>
        /// Clears the whole Certificates table inside the caller's transaction; committing is left
        /// to the caller.
        /// </summary>
        public async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();
            await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);
            await db.Database.DeleteAllAsync(nameof(DatabaseContext.Certificates), cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Validates the batch against the existing certificates on the same context, so the checks
        /// see the same transaction. The issues are then turned into an insert/delete delta, using
        /// the strategy chosen by the options' alias.
        /// </summary>
        private async Task<InsertBatchEntryValidationIssueResolverResult<CertificateEntry>> ResolveValidationIssuesAsync
            (DatabaseContext databaseContext, IEnumerable<CertificateEntry> entriesToInsert,
             InsertBatchEntryValidationOptions<CertificateEntry> options, CancellationToken cancellationToken)
        {
            var validator = new InsertBatchCertificateEntryValidator(databaseContext.Certificates);
            var validationIssueResolver = new InsertBatchValidationIssueResolver<CertificateEntry>();
            // Only StopOnFirstIssue reaches the validator; Skip has already been handled by the
            // caller.
            var validatorOptions = new InsertBatchValidatorOptions()
            {
                StopOnFirstIssue = options.StopOnFirstIssue
            };

            var validationIssueResolverStrategy = strategyProvider.GetStrategy(options.IssueResolverStrategy, databaseContext);
            var validationResult = await validator.ValidateAsync(entriesToInsert, validatorOptions, cancellationToken).ConfigureAwait(false);
            var result = await validationIssueResolver.ResolveAsync(validationResult, validationIssueResolverStrategy, cancellationToken).ConfigureAwait(false);

            return result;
        }
    }
}
