/*
 * Stores and queries identity records, mapping database Identity entities to ShiftReportEntry
 * objects on the way out and back on insert. Each public method opens its own database context
 * from the factory and disposes it when the method ends. An insert can run validation first:
 * IdentityGrouper groups the incoming entries against the stored ones, and QueryResolver applies a
 * store picked by ValidationStrategyProvider. The resulting delete and insert sets are written in
 * one transaction. Ids assigned by the database are then copied back onto the caller's entries.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Access;
using App.Printing.Storage;
using App.RegistrationSync;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using Exchange;
using JetBrains.Annotations;
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Entities;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Storage.Indexing
{
    /// <summary>
    /// Identity entry service.
    /// </summary>
    [PublicAPI]
    internal sealed class IdentityEntryService : EntryService
    {
        /// <summary>
        /// Supplies a fresh database context for every call; contexts are never shared between
        /// methods.
        /// </summary>
        private readonly IStorageContext contextFactory;

        /// <summary>
        /// Created once per service; the store it returns is built anew for each validation run,
        /// bound to that run's context.
        /// </summary>
        private readonly ValidationStrategyProvider strategyProvider;

        public IdentityEntryService(IStorageContext contextFactory)
        {
            this.strategyProvider = new ValidationStrategyProvider();
            this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
        }

        public async Task<IReadOnlyList<ShiftReportEntry>> FindIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            using var db = this.contextFactory.GetDatabaseContext();

            var identities = db.Identities.AsQueryable();

            if (filter.Date != null)
            {
                // The filters only compose the query, so all filtering runs in the database when
                // ToListAsync executes.
                identities = identities.FilterModelByDateRange(filter.Date);
            }

            if (filter.CashRegisterCode != null)
            {
                identities = identities.FilterByCashRegisterCode(filter.CashRegisterCode);
            }

            var entities = await identities.ToListAsync(cancellationToken).ConfigureAwait(false);
            // Ordering happens in memory on the mapped entries, highest address first.
            return entities.Select(i => i.ToIdentityEntry()).OrderByDescending(i => i.Address).ToReadOnlyCollection();
        }

        public async Task<uint?> FindLastAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            using var db = this.contextFactory.GetDatabaseContext();
            return await db.Identities.FindLastAddressAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
        }

        public async Task<IReadOnlyCollection<ORPCode>> GetCashRegisterCodesAsync(CancellationToken cancellationToken)
        {
            using var db = this.contextFactory.GetDatabaseContext();
            // Distinct runs in the query, so each stored code comes back once before being wrapped
            // as an ORPCode.
            var codes = await db.Identities.Select(i => i.CashRegisterCode).Distinct().ToListAsync(cancellationToken).ConfigureAwait(false);
            return codes.Select(cashRegisterCode => new ORPCode(cashRegisterCode)).ToList().AsReadOnly();
        }

        public async Task<ShiftReportEntry> FindFirstIdentityAsync(CancellationToken cancellationToken)
        {
            using var db = this.contextFactory.GetDatabaseContext();

            // No ordering is applied, so which row counts as first is up to the database; an empty
            // table yields null.
            var identity = await db.Identities.FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
            return identity?.ToIdentityEntry();
        }

        public async Task<IReadOnlyList<ShiftReportEntry>> FindLatestIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            using var db = this.contextFactory.GetDatabaseContext();

            var latestIdentities = new List<ShiftReportEntry>();
            // With a code, at most one latest entry is returned for it, with the date filter
            // applied first when given.
            if (filter.CashRegisterCode != null)
            {
                var identitiesFilterCode = db.Identities.AsQueryable();

                if (filter.Date != null)
                {
                    identitiesFilterCode = identitiesFilterCode.FilterModelByDateRange(filter.Date);
                }

                var latestIdentityCahsCode = await identitiesFilterCode.FindLatestAsync(filter.CashRegisterCode, cancellationToken).ConfigureAwait(false);

                var latestIdentity = latestIdentityCahsCode?.ToIdentityEntry();

                if (latestIdentity != null)
                {
                    latestIdentities.Add(latestIdentity);
                }
            }
            else
            {
                // Without a code, the method calls itself once per stored code; for codes A and B
                // that gives two calls, each adding zero or one entry. Each nested call opens its
                // own context while this one stays open.
                var cashRegisterCodes = await db.Identities.FindIdentityAsync(cancellationToken).ConfigureAwait(false);
                foreach (var cashRegisterCode in cashRegisterCodes)
                {
                    // The clone keeps the caller's filter unchanged and carries the date over; its
                    // non-null code sends the nested call into the first branch, so the recursion
                    // stops after one level.
                    var newFilter = filter.DeepClone();
                    newFilter.CashRegisterCode = cashRegisterCode;

                    var identitiesByCode = await this.FindLatestIdentitiesAsync(newFilter, cancellationToken).ConfigureAwait(false);
                    latestIdentities.AddRange(identitiesByCode);
                }
            }

            return latestIdentities.AsReadOnly();
        }

        public async Task<ShiftReportEntry> FindLatestIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            using var db = this.contextFactory.GetDatabaseContext();

            // Here "latest" means the newest Date for the code; null when the code has no records.
            var latestIdentity = await db.Identities.FilterByCashRegisterCode(cashRegisterCode).OrderByDescending(i => i.Date).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
            return latestIdentity?.ToIdentityEntry();
        }

        public override async Task<IndexEntry?> FindLastMemoryPointerAsync(CancellationToken cancellationToken)
        {
            using var db = this.contextFactory.GetDatabaseContext();
            return await db.Identities.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps the single entry in a one-element list and bulk options, reuses the bulk insert,
        /// then turns its change set into a typed bulk result.
        /// </summary>
        public async Task<TypedBulkOperationResult<ShiftReportEntry>> InsertAsync(ShiftReportEntry entry, ValidationScope<ShiftReportEntry> options, CancellationToken cancellationToken)
        {
            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            var bulkInserterOptions = new Validator<ShiftReportEntry>(options);
            var list = new List<ShiftReportEntry>(1) { entry };
            var insertBulkOperationResult = await this.InsertAsync(list, bulkInserterOptions, cancellationToken).ConfigureAwait(false);

            return insertBulkOperationResult.BuildResult();
        }

        public async Task<TypedChangeSet<ShiftReportEntry>> InsertAsync(IEnumerable<ShiftReportEntry> entries, Validator<ShiftReportEntry> options, CancellationToken cancellationToken)
        {
            if (entries == null)
            {
                throw new ArgumentNullException(nameof(entries));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // Empty input returns before any context or transaction is opened.
            if (!entries.Any())
            {
                return TypedChangeSet<ShiftReportEntry>.Empty;
            }

            using var db = this.contextFactory.GetDatabaseContext();

            // Enlisting in the caller's transaction makes the deletes and inserts below commit or
            // roll back together with the caller's other work; without one, a local one keeps them together.
            if (options.Transaction != null)
            {
                await db.Database.UseTransactionAsync(options.Transaction, cancellationToken).ConfigureAwait(false);
            }
            // If anything throws before the commit below, disposing the uncommitted local
            // transaction rolls it back.
            using var localTransaction = options.Transaction == null ? await db.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false) : null;

            ValidationOutcome<ShiftReportEntry> issueResolverResult;
            // With Skip set, no grouping or store runs; the entries are wrapped unchanged as the
            // outcome.
            if (!options.Validation.Skip)
            {
                issueResolverResult = await this.ResolveValidationIssuesAsync(db, entries, options.Validation, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                issueResolverResult = ValidationOutcome<ShiftReportEntry>.Create(entries);
            }

            // Each new entity is paired with the entry it came from, so the id it receives on save
            // can be copied back.
            var identityIdentityEntryMap = issueResolverResult.Delta.Insert.ToDictionary(i => new Identity(i), i => i);
            var idsToDelete = issueResolverResult.Delta.Delete.Select(i => i.Id);
            // Deletes are issued before the inserts, and both fall in the same transaction.
            await db.DeleteAllByIdAsync<Identity>(idsToDelete, cancellationToken).ConfigureAwait(false);

            await db.Identities.AddRangeAsync(identityIdentityEntryMap.Keys, cancellationToken).ConfigureAwait(false);
            await db.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            // Only a transaction started here is committed; a caller's transaction is left for the
            // caller to commit or roll back.
            if (localTransaction != null) await localTransaction.CommitAsync(cancellationToken).ConfigureAwait(false);

            foreach (var keyValuePair in identityIdentityEntryMap)
            {
                // Ids exist only after SaveChangesAsync, which is why this runs after the save.
                keyValuePair.Value.Id = keyValuePair.Key.Id;
            }

            return ChangeSet.Success(issueResolverResult);
        }

        /// <summary>
        /// The transaction is required; the delete runs inside it and takes effect only when the
        /// caller commits.
        /// </summary>
        public async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
        {
            using var db = this.contextFactory.GetDatabaseContext();
            await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);
            await db.Database.DeleteAllAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Groups the entries against the stored identities, then lets the chosen store decide
        /// which entries to insert and which stored records to delete.
        /// </summary>
        private async Task<ValidationOutcome<ShiftReportEntry>> ResolveValidationIssuesAsync(DatabaseContext databaseContext, IEnumerable<ShiftReportEntry> entriesToInsert, ValidationOptions<ShiftReportEntry> options, CancellationToken cancellationToken)
        {
            var agreementService = new IdentityGrouper(databaseContext.Identities);

            var validationOptions = new EntryValidationOptions
                                    {
                                        StopOnFirstIssue = options.StopOnFirstIssue
                                    };

            var validationIssueResolver = new QueryResolver<ShiftReportEntry>();
            // An unsupported strategy throws here, before any query runs; in an insert with a
            // local transaction, that transaction is then rolled back on dispose.
            var validationIssueResolverStrategy = this.strategyProvider.CreateStore(options.IssueResolverStrategy, databaseContext);

            var validationResult = await agreementService.CreateGroupsAsync(entriesToInsert, validationOptions, cancellationToken).ConfigureAwait(false);
            var validationIssueResolverResult = await validationIssueResolver.ResolveBatch(validationResult, validationIssueResolverStrategy, cancellationToken).ConfigureAwait(false);

            return validationIssueResolverResult;
        }
    }
}
