/*
 * Reads and writes identity rows through EF Core and maps each row to an IdentityEntry. Every
 * public method creates its own database context from the factory and disposes it on return, so
 * calls share no tracked state; the strategy provider is the only shared member. Queries add
 * optional filters through extension methods. Batch insertion first runs validation, whose
 * strategy yields a delta of entries to delete and to insert. It applies that delta inside the
 * caller's transaction, or inside a local one when none is given, and then copies the generated
 * ids back into the caller's entries.
 */
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Domain.Entities.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class IdentityEntryService : EntryService
    {
        /// <summary>
        /// Created once and reused by every validated insert; each GetStrategy call returns a new
        /// strategy bound to that insert's context.
        /// </summary>
        private readonly IdentityEntryValidationIssueResolverStrategyProvider strategyProvider;
        private readonly IDatabaseContextFactory contextFactory;

        public IdentityEntryService(IDatabaseContextFactory contextFactory)
        {
            strategyProvider = new IdentityEntryValidationIssueResolverStrategyProvider();

            // A missing factory fails at construction rather than on the first query.
            this.contextFactory = contextFactory.ThrowIfNull(nameof(contextFactory));
        }

        /// <summary>
        /// Filter fields are combined with AND, and a null field adds no restriction, so a filter
        /// with both fields null returns every identity.
        /// </summary>
        public async Task<IReadOnlyList<IdentityEntry>> FindIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken)
        {
            filter.ThrowIfNull(nameof(filter));

            using var db = contextFactory.Create();

            var identitiesQuery = db.Identities.AsQueryable();

            if (filter.Date != null)
            {
                identitiesQuery = identitiesQuery.WithDate(filter.Date);
            }

            if (filter.CashRegisterCode != null)
            {
                identitiesQuery = identitiesQuery.WithCashRegisterCode(filter.CashRegisterCode);
            }

            var identities = await identitiesQuery.ToListAsync(cancellationToken)
                                                  .ConfigureAwait(false);

            // Sorting runs in memory on the mapped entries after the whole filtered set has been
            // loaded, so the highest Address comes first.
            var result = identities.Select(i => i.ToIdentityEntry())
                                   .OrderByDescending(i => i.Address)
                                   .ToReadOnlyCollection();

            return result;
        }

        /// <summary>
        /// The nullable result comes straight from the query extension, and cashRegisterCode is
        /// passed on unchecked.
        /// </summary>
        public async Task<uint?> FindLastAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();

            var result = await db.Identities.FindLastAddressAsync(cashRegisterCode, cancellationToken)
                                            .ConfigureAwait(false);

            return result;
        }

        public async Task<IReadOnlyCollection<ORPCode>> GetCashRegisterCodesAsync(CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();

            // Distinct and ToListAsync run in the database on the raw code column; each result is
            // wrapped in an ORPCode only afterwards, in memory.
            var cashRegisterCodes = (await db.Identities.Select(i => i.CashRegisterCode)
                                                 .Distinct()
                                                 .ToListAsync(cancellationToken)
                                                 .ConfigureAwait(false))
                                                 .Select(cashRegisterCode => new ORPCode(cashRegisterCode))
                                                 .ToList()
                                                 .AsReadOnly();

            return cashRegisterCodes;
        }

        public async Task<IdentityEntry> FindFirstIdentityAsync(CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();

            // No ordering is applied, so which row counts as first is left to the database; an
            // empty table gives null.
            var identity = await db.Identities.FirstOrDefaultAsync(cancellationToken)
                                              .ConfigureAwait(false);

            return identity?.ToIdentityEntry();
        }

        /// <summary>
        /// With a cash register code the result has at most one entry. Without one, the method
        /// calls itself once per distinct code; each of those calls takes the code branch, so
        /// recursion stops after one level. For example, codes A and B with Date set give up to two
        /// entries: the latest identity for A on that date and the latest for B.
        /// </summary>
        public async Task<IReadOnlyList<IdentityEntry>> FindLatestIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken)
        {
            filter.ThrowIfNull(nameof(filter));

            using var db = contextFactory.Create();

            var latestIdentities = new List<IdentityEntry>();

            if (filter.CashRegisterCode != null)
            {
                var identitiesQuery = db.Identities.AsQueryable();

                if (filter.Date != null)
                {
                    identitiesQuery = identitiesQuery.WithDate(filter.Date);
                }

                var latestIdentity = (await identitiesQuery.FindLatestByCashRegisterCodeAsync(filter.CashRegisterCode, cancellationToken)
                                                           .ConfigureAwait(false))?.ToIdentityEntry();

                if (latestIdentity != null)
                {
                    latestIdentities.Add(latestIdentity);
                }
            }
            else
            {
                var cashRegisterCodes = await db.Identities.GetAllCashRegisterCodesAsync(cancellationToken)
                                                           .ConfigureAwait(false);

                foreach (var cashRegisterCode in cashRegisterCodes)
                {
                    // Cloning keeps the caller's filter unchanged and carries its Date into each
                    // per-code query.
                    var identitiesBatchFilter = filter.DeepClone();
                    identitiesBatchFilter.CashRegisterCode = cashRegisterCode;

                    // Each nested call opens its own context while this one stays open.
                    var identitiesBatch = await FindLatestIdentitiesAsync(identitiesBatchFilter, cancellationToken)
                                                .ConfigureAwait(false);

                    latestIdentities.AddRange(identitiesBatch);
                }
            }

            return latestIdentities.AsReadOnly();
        }

        public async Task<IdentityEntry> FindLatestIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            cashRegisterCode.ThrowIfNull(nameof(cashRegisterCode));

            using var db = contextFactory.Create();

            // Rows that tie on Date are ordered by the database; if the code has no rows, the
            // result is null.
            var latestIdentity = (await db.Identities.WithCashRegisterCode(cashRegisterCode)
                                                     .OrderByDescending(i => i.Date)
                                                     .FirstOrDefaultAsync(cancellationToken)
                                                     .ConfigureAwait(false));

            return latestIdentity?.ToIdentityEntry();
        }

        public override async Task<WormMemoryPointer?> FindLastMemoryPointerAsync(CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();

            var result = await db.Identities.FindLastMemoryPointerAsync(cancellationToken)
                                            .ConfigureAwait(false);

            return result;
        }

        public async Task<InsertResult<IdentityEntry>> InsertAsync(IdentityEntry entry, InsertOptions<IdentityEntry> options, CancellationToken cancellationToken)
        {
            entry.ThrowIfNull(nameof(entry));
            options.ThrowIfNull(nameof(options));

            var batchOptions = new InsertBatchOptions<IdentityEntry>(options);

            // A single entry runs through the batch path as a one-element array, so validation and
            // transactions behave the same way.
            var result = await InsertAsync(new[] { entry }, batchOptions, cancellationToken).ConfigureAwait(false);

            return result.ToInsertResult();
        }

        public async Task<InsertBatchResult<IdentityEntry>> InsertAsync(IEnumerable<IdentityEntry> entries, InsertBatchOptions<IdentityEntry> options, CancellationToken cancellationToken)
        {
            entries.ThrowIfNull(nameof(entries));
            options.ThrowIfNull(nameof(options));

            // An empty batch returns before any context or transaction is opened.
            if (!entries.Any())
            {
                return InsertBatchResult<IdentityEntry>.Empty;
            }

            using var db = contextFactory.Create();

            var dbTransaction = options.Transaction;

            if (dbTransaction != null)
            {
                // Once the context joins the caller's transaction, committing or rolling back is
                // the caller's job.
                await db.Database.UseTransactionAsync(dbTransaction, cancellationToken)
                                 .ConfigureAwait(false);
            }

            // Without a given transaction, a local one keeps the delete and the insert together.
            using var localTransaction = dbTransaction == null
                ? await db.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false)
                : null;

            // Skipping validation builds the result straight from the entries, without the
            // validator or a strategy.
            var issueResolverResult = !options.Validation.Skip
                ? await ResolveValidationIssuesAsync(db, entries, options.Validation, cancellationToken)
                                .ConfigureAwait(false)
                : InsertBatchEntryValidationIssueResolverResult<IdentityEntry>.CreateValid(entries);

            // Each new entity is keyed to its source entry so the ids that SaveChanges generates
            // can be copied back afterwards.
            var identityIdentityEntryMap = issueResolverResult.Delta.Insert.ToDictionary(i => new Domain.Entities.Identity(i), i => i);

            // This is a deferred query that the batch delete below turns into part of its SQL
            // filter.
            var deleteIds = issueResolverResult.Delta.Delete.Select(i => i.Id);

            // The bulk delete runs straight against the database, bypassing the change tracker,
            // and completes before the added entities are saved.
            await db.Identities.Where(i => deleteIds.Contains(i.Id))
                               .BatchDeleteAsync(cancellationToken)
                               .ConfigureAwait(false);

            await db.Identities.AddRangeAsync(identityIdentityEntryMap.Keys, cancellationToken)
                               .ConfigureAwait(false);

            // Saving writes the added identities and fills in their generated keys.
            await db.SaveChangesAsync(cancellationToken)
                    .ConfigureAwait(false);

            if (localTransaction != null)
            {
                // Only the local transaction is committed here. If any earlier step throws, it is
                // disposed uncommitted and the delete and insert are rolled back.
                await localTransaction.CommitAsync(cancellationToken)
                                      .ConfigureAwait(false);
            }

            // The caller's entries are changed in place: each one receives the id of its saved
            // entity.
            foreach (var identityIdentityEntryPair in identityIdentityEntryMap)
            {
                identityIdentityEntryPair.Value.Id = identityIdentityEntryPair.Key.Id;
            }

            return InsertBatchResult.Create(issueResolverResult);
        }

        /// <summary>
        /// Runs only within the given transaction, so the deletion becomes permanent only when the
        /// caller commits.
        /// </summary>
        public async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
        {
            using var db = contextFactory.Create();

            await db.Database.UseTransactionAsync(transaction, cancellationToken)
                             .ConfigureAwait(false);

            // The set's property name is what identifies the table passed to the delete-all
            // extension.
            await db.Database.DeleteAllAsync(nameof(db.Identities), cancellationToken)
                             .ConfigureAwait(false);
        }

        /// <summary>
        /// The validator and the strategy both use the insert's own context, so their reads take
        /// place within the same transaction as the writes that follow; validation always runs
        /// before resolution.
        /// </summary>
        private async Task<InsertBatchEntryValidationIssueResolverResult<IdentityEntry>> ResolveValidationIssuesAsync(DatabaseContext databaseContext, IEnumerable<IdentityEntry> entriesToInsert, InsertBatchEntryValidationOptions<IdentityEntry> options, CancellationToken cancellationToken)
        {
            var identityEntryValidator = new InsertBatchIdentityEntryValidator(databaseContext.Identities);

            var validationIssueResolver = new InsertBatchValidationIssueResolver<IdentityEntry>();

            var validatorOptions = new InsertBatchValidatorOptions
            {
                StopOnFirstIssue = options.StopOnFirstIssue
            };

            var validationIssueResolverStrategy = strategyProvider.GetStrategy(options.IssueResolverStrategy, databaseContext);

            var validationResult = await identityEntryValidator.ValidateAsync(entriesToInsert, validatorOptions, cancellationToken)
                                                               .ConfigureAwait(false);

            return await validationIssueResolver.ResolveAsync(validationResult, validationIssueResolverStrategy, cancellationToken)
                                                .ConfigureAwait(false);
        }
    }
}
