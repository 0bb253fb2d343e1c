/*
 * Stores and reads backup entries in the indexing database, creating a fresh context from the
 * factory for each call and disposing it afterwards. A single insert is wrapped into a one-entry
 * batch, so each insert takes the batch path: validate, resolve issues with a strategy chosen by
 * alias, bulk-delete the rows the resolution marks, add the new rows, save, and copy generated ids
 * back to the caller's entries. Writes run inside the caller's transaction or a local one that
 * this service commits.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities.Extensions;
using WellaLio.Storage.Indexing.Helpers;
using WellaLio.Infrastructure.Storage.Core.Domain;
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;
using Entities = WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Services
{
	// ReSharper disable once InconsistentNaming
	sealed class BackupEntryService : EntryService
	{
		readonly BackupEntryValidationIssueResolverStrategyProvider strategyProvider;
		readonly IDatabaseContextFactory contextFactory;

		public BackupEntryService(IDatabaseContextFactory contextFactory)
		{
			strategyProvider = new BackupEntryValidationIssueResolverStrategyProvider();
			this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
		}

		public async Task<uint?> FindLastAddressAsync(CancellationToken cancellationToken)
		{
			using DatabaseContext db = contextFactory.Create();
			return await db.Backups
				.FindLastAddressAsync(cancellationToken)
				.ConfigureAwait(false);
		}

		public override async Task<WormMemoryPointer?> FindLastMemoryPointerAsync(CancellationToken cancellationToken)
		{
			using DatabaseContext db = contextFactory.Create();
			return await db.Backups
				.FindLastMemoryPointerAsync(cancellationToken)
				.ConfigureAwait(false);
		}

		/// <summary>
		/// Strictest settings: validation on, stop at the first issue, Throw strategy; the
		/// InsertResult is discarded, so this caller sees no outcome beyond an exception.
		/// </summary>
		public async Task InsertAsync(BackupEntry entry, CancellationToken cancellationToken)
		{
			var options = new InsertOptionsBuilder<BackupEntry>()
				.SetSkipValidation(false)
				.SetStopOnFirstValidationIssue(true)
				.SetValidationIssueResolverStrategy(ValidationIssueResolverStrategyAlias.Throw)
				.Build();

			await InsertAsync(entry, options, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Nulls are rejected before any database work; the entry then travels as a one-item batch
		/// and the batch result is reduced back to one InsertResult.
		/// </summary>
		public async Task<InsertResult<BackupEntry>> InsertAsync(
			BackupEntry entry,
			InsertOptions<BackupEntry> options,
			CancellationToken cancellationToken)
		{
			if (entry is null)
				throw new ArgumentNullException(nameof(entry));

			if (options is null)
				throw new ArgumentNullException(nameof(options));

			IEnumerable<BackupEntry> entries = new List<BackupEntry>(capacity: 1) { entry };
			InsertBatchOptions<BackupEntry> optionsBatch = new InsertBatchOptions<BackupEntry>(options);
			InsertBatchResult<BackupEntry> insertBatchResult = await InsertAsync(entries, optionsBatch, cancellationToken).ConfigureAwait(false);
			InsertResult<BackupEntry> insertResult = insertBatchResult.ToInsertResult();
			return insertResult;
		}

		public async Task<InsertBatchResult<BackupEntry>> InsertAsync(
			IEnumerable<BackupEntry> entries,
			InsertBatchOptions<BackupEntry> options,
			CancellationToken cancellationToken)
		{
			if (entries is null)
				throw new ArgumentNullException(nameof(entries));

			if (options is null)
				throw new ArgumentNullException(nameof(options));

			// An empty batch returns the shared Empty result without creating a context or a
			// transaction.
			if (!entries.Any())
				return InsertBatchResult<BackupEntry>.Empty;

			using DatabaseContext db = contextFactory.Create();

			DbTransaction transaction = options.Transaction;

			// Joining the caller's transaction lets the deletes and inserts below commit or roll
			// back together with the caller's other work; with no transaction, a local one keeps
			// them together.
			if (transaction is not null)
				await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);

			using var localTransaction = transaction is null
				? await db.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false)
				: null;

			InsertBatchEntryValidationIssueResolverResult<BackupEntry> validationIssueResult;
			// Skipping validation hands all given entries to CreateValid, so no validator or
			// strategy sees them.
			if (!options.Validation.Skip)
			{
				validationIssueResult = await ResolveValidationIssuesAsync(db, entries, options.Validation, cancellationToken).ConfigureAwait(false);
			}
			else
			{
				validationIssueResult = InsertBatchEntryValidationIssueResolverResult<BackupEntry>.CreateValid(entries);
			}

			// Each entry to insert gets its own new entity, kept paired with it so the
			// database-generated Id can be copied back after saving.
			Dictionary<Entities.Backup, BackupEntry> backupBackupEntryMap =
				validationIssueResult.Delta.Insert.ToDictionary(i => new Entities.Backup(i), i => i);

			// The ids become an IN filter for BatchDeleteAsync, which issues one DELETE directly
			// rather than through the change tracker, so it runs before and apart from
			// SaveChangesAsync.
			IEnumerable<int> deleteIds = validationIssueResult.Delta.Delete.Select(i => i.Id);
			await db.Backups
				.Where(i => deleteIds.Contains(i.Id))
				.BatchDeleteAsync(cancellationToken)
				.ConfigureAwait(false);

			// New rows are only tracked here; SaveChangesAsync sends them and fills each entity's
			// Id.
			await db.Backups.AddRangeAsync(backupBackupEntryMap.Keys, cancellationToken).ConfigureAwait(false);
			await db.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
			// A caller's transaction is never committed here; a local one left uncommitted by an
			// exception is rolled back when disposed.
			if (localTransaction is not null)
				await localTransaction.CommitAsync(cancellationToken).ConfigureAwait(false);

			// Runs after the save and any local commit, so an earlier failure leaves entry Ids
			// unchanged; an entity saved with Id 42 sets its entry's Id to 42.
			foreach (KeyValuePair<Entities.Backup, BackupEntry> keyValuePair in backupBackupEntryMap)
			{
				keyValuePair.Value.Id = keyValuePair.Key.Id;
			}

			return InsertBatchResult.Create(validationIssueResult);
		}

		/// <summary>
		/// Clears the whole Backups table inside the caller's transaction; nothing is committed
		/// here, so the caller must commit for the delete to last.
		/// </summary>
		public async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
		{
			using DatabaseContext db = contextFactory.Create();
			await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);
			await db.Database.DeleteAllAsync(nameof(DatabaseContext.Backups), cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Validates against existing rows through the same context, so checks see the
		/// transaction's earlier work, then the alias-selected strategy turns found issues into an
		/// insert and delete delta; an unsupported alias throws before validation starts.
		/// </summary>
		async Task<InsertBatchEntryValidationIssueResolverResult<BackupEntry>> ResolveValidationIssuesAsync(
			DatabaseContext databaseContext,
			IEnumerable<BackupEntry> entriesToInsert,
			InsertBatchEntryValidationOptions<BackupEntry> options,
			CancellationToken cancellationToken)
		{
			var validator = new InsertBatchBackupEntryValidator(databaseContext.Backups);
			var resolver = new InsertBatchValidationIssueResolver<BackupEntry>();

			var validatorInput = new InsertBatchValidatorOptions { StopOnFirstIssue = options.StopOnFirstIssue };

			IInsertBatchValidationIssueResolverStrategy<BackupEntry> validationIssueResolverStrategy =
				strategyProvider.GetStrategy(options.IssueResolverStrategy, databaseContext);

			InsertBatchEntryValidationResult<BackupEntry> validationResult =
				await validator.ValidateAsync(entriesToInsert, validatorInput, cancellationToken).ConfigureAwait(false);

			InsertBatchEntryValidationIssueResolverResult<BackupEntry> resolverResult =
				await resolver.ResolveAsync(validationResult, validationIssueResolverStrategy, cancellationToken).ConfigureAwait(false);

			return resolverResult;
		}
	}
}
