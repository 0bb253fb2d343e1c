/*
 * Stores unknown entries in the indexing database with the same flow as the backup service: a
 * fresh context per call, single inserts routed through the batch path, validation and issue
 * resolution, a bulk delete of resolved rows, then insert, save and id copy-back. Writes join a
 * caller's transaction when one is given and otherwise run in a local one committed here.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities.Extensions;
using WellaLio.Infrastructure.Storage.Core.Domain;
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Entities = WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Services
{
	sealed class UnknownEntryService : EntryService
	{
		readonly UnknownEntryValidationIssueResolverStrategyProvider strategyProvider;
		readonly IDatabaseContextFactory contextFactory;

		public UnknownEntryService(IDatabaseContextFactory contextFactory)
		{
			strategyProvider = new UnknownEntryValidationIssueResolverStrategyProvider();
			this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
		}

		public override async Task<WormMemoryPointer?> FindLastMemoryPointerAsync(CancellationToken cancellationToken)
		{
			using DatabaseContext db = contextFactory.Create();
			return await db.Unknowns
				.FindLastMemoryPointerAsync(cancellationToken)
				.ConfigureAwait(false);
		}

		/// <summary>
		/// Only validation is set explicitly; stop-on-first-issue and the strategy come from the
		/// builder's defaults, and the result is discarded.
		/// </summary>
		public async Task InsertAsync(UnknownEntry entry, CancellationToken cancellationToken)
		{
			var options = new InsertOptionsBuilder<UnknownEntry>()
				.SetSkipValidation(false)
				.Build();

			await InsertAsync(entry, options, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Nulls are rejected first; the entry then travels as a one-item batch and the batch
		/// result is reduced to a single InsertResult.
		/// </summary>
		public async Task<InsertResult<UnknownEntry>> InsertAsync(
			UnknownEntry entry,
			InsertOptions<UnknownEntry> options,
			CancellationToken cancellationToken)
		{
			if (entry is null)
				throw new ArgumentNullException(nameof(entry));

			if (options is null)
				throw new ArgumentNullException(nameof(options));

			var optionsBatch = new InsertBatchOptions<UnknownEntry>(options);
			IEnumerable<UnknownEntry> entries = new List<UnknownEntry>(capacity: 1) { entry };
			InsertBatchResult<UnknownEntry> insertBatchResult = await InsertAsync(entries, optionsBatch, cancellationToken).ConfigureAwait(false);
			InsertResult<UnknownEntry> insertResult = insertBatchResult.ToInsertResult();
			return insertResult;
		}

		public async Task<InsertBatchResult<UnknownEntry>> InsertAsync(
			IEnumerable<UnknownEntry> entries,
			InsertBatchOptions<UnknownEntry> options,
			CancellationToken cancellationToken)
		{
			if (entries is null)
				throw new ArgumentNullException(nameof(entries));

			if (options is null)
				throw new ArgumentNullException(nameof(options));

			// Nothing to insert means no context, no transaction and the shared Empty result.
			if (!entries.Any())
				return InsertBatchResult<UnknownEntry>.Empty;

			using DatabaseContext db = contextFactory.Create();

			DbTransaction transaction = options.Transaction;

			// Joining the caller's transaction means this method never commits it.
			if (transaction is not null)
				await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);

			// Without a given transaction, a local one keeps the bulk delete and the save together.
			using IDbContextTransaction? localTransaction = transaction is null
				? await db.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false)
				: null;

			InsertBatchEntryValidationIssueResolverResult<UnknownEntry> validationIssueResult;
			// With validation skipped, CreateValid builds the result from all given entries and no
			// validator or strategy runs.
			if (!options.Validation.Skip)
			{
				validationIssueResult = await ResolveValidationIssuesAsync(db, entries, options.Validation, cancellationToken).ConfigureAwait(false);
			}
			else
			{
				validationIssueResult = InsertBatchEntryValidationIssueResolverResult<UnknownEntry>
					.CreateValid(entries);
			}

			// Pairs each new entity with its source entry so generated Ids can be copied back
			// after saving.
			Dictionary<Entities.Unknown, UnknownEntry> unknownUnknownEntryMap =
				validationIssueResult.Delta.Insert.ToDictionary(i => new Entities.Unknown(i), i => i);

			// BatchDeleteAsync sends one DELETE with an IN filter on these ids straight to the
			// database, bypassing the change tracker, before the new rows are saved.
			IEnumerable<int> deleteIds = validationIssueResult.Delta.Delete.Select(i => i.Id);
			await db.Unknowns
				.Where(i => deleteIds.Contains(i.Id))
				.BatchDeleteAsync(cancellationToken)
				.ConfigureAwait(false);

			await db.Unknowns.AddRangeAsync(unknownUnknownEntryMap.Keys, cancellationToken).ConfigureAwait(false);
			// Saving assigns the entities' Ids; an exception here or in the delete leaves a local
			// transaction uncommitted, and disposing it rolls the work back.
			await db.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
			if (localTransaction is not null)
				await localTransaction.CommitAsync(cancellationToken).ConfigureAwait(false);

			// Copy-back runs last, so entries gain Ids only after a successful save: an entity
			// stored with Id 7 gives its entry Id 7.
			foreach (KeyValuePair<Entities.Unknown, UnknownEntry> keyValuePair in unknownUnknownEntryMap)
			{
				keyValuePair.Value.Id = keyValuePair.Key.Id;
			}

			return InsertBatchResult.Create(validationIssueResult);
		}

		/// <summary>
		/// Empties the Unknowns table within the caller's transaction, which the caller must still
		/// commit.
		/// </summary>
		public async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
		{
			using DatabaseContext db = contextFactory.Create();
			await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);
			await db.Database.DeleteAllAsync(nameof(DatabaseContext.Unknowns), cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// The validator reads the Unknowns set of the same context, so it sees rows deleted or
		/// added earlier in the shared transaction; the strategy then turns its issues into the
		/// insert and delete delta.
		/// </summary>
		async Task<InsertBatchEntryValidationIssueResolverResult<UnknownEntry>> ResolveValidationIssuesAsync(
			DatabaseContext databaseContext,
			IEnumerable<UnknownEntry> entriesToInsert,
			InsertBatchEntryValidationOptions<UnknownEntry> options,
			CancellationToken cancellationToken)
		{
			var validator = new InsertBatchUnknownEntryValidator(databaseContext.Unknowns);
			var resolver = new InsertBatchValidationIssueResolver<UnknownEntry>();

			var validatorInput = new InsertBatchValidatorOptions { StopOnFirstIssue = options.StopOnFirstIssue };

			IInsertBatchValidationIssueResolverStrategy<UnknownEntry> validationIssueResolverStrategy =
				strategyProvider.GetStrategy(options.IssueResolverStrategy, databaseContext);

			InsertBatchEntryValidationResult<UnknownEntry> validationResult =
				await validator.ValidateAsync(entriesToInsert, validatorInput, cancellationToken).ConfigureAwait(false);

			InsertBatchEntryValidationIssueResolverResult<UnknownEntry> resolverResult =
				await resolver.ResolveAsync(validationResult, validationIssueResolverStrategy, cancellationToken).ConfigureAwait(false);

			return resolverResult;
		}
	}
}
