/*
 * Stores backup memory entries in the Backups table and reads back the last stored address or
 * pointer. A single-entry insert is wrapped into a one-item batch and validated: entries are
 * grouped against existing backups, and conflicts are resolved through a store picked by resolver
 * kind. The resolved deletes and inserts are then written in one transaction. Each public call
 * opens its own database context from the injected factory and disposes it at the end, and
 * generated ids are copied back onto the inserted entries after the save.
 */
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Access;
using App.RegistrationSync;
using CashRegister;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using Exchange;
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Entities;

namespace WellaLio.Storage.Indexing;

[SuppressMessage("ReSharper", "TailRecursiveCall")]
internal sealed class BackupEntryService : EntryService
{
	/// <summary>
	/// Created once in the constructor and reused for every validation pass; it maps the scope's
	/// resolver kind to a store.
	/// </summary>
	private readonly IssueResolverStrategyProvider strategyProvider;
	private readonly IStorageContext contextFactory;

	public BackupEntryService(IStorageContext contextFactory)
	{
		strategyProvider = new IssueResolverStrategyProvider();
		this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
	}

	/// <summary>
	/// Returns whatever FindIdentityAsync yields for the Backups set, or null when it finds
	/// nothing, using a short-lived context.
	/// </summary>
	public async Task<uint?> FindLastAddressAsync(CancellationToken cancellationToken)
	{
		using DatabaseContext db = contextFactory.GetDatabaseContext();
		return await db.Backups.FindIdentityAsync(cancellationToken).ConfigureAwait(false);
	}

    public override async Task<IndexEntry?> FindLastMemoryPointerAsync(CancellationToken cancellationToken)
	{
		using DatabaseContext db = contextFactory.GetDatabaseContext();
		return await db.Backups.FindLastPointerAsync(cancellationToken).ConfigureAwait(false);
	}

	/// <summary>
	/// Convenience overload: validation runs, stops at the first issue and resolves with
	/// IgnoreLocal; the batch result is discarded.
	/// </summary>
	public async Task InsertAsync(DefaultMemoryEntry entry, CancellationToken cancellationToken)
	{
		var options = new ValidationScopeBuilder<DefaultMemoryEntry>()
			.WithSkip(false)
			.WithStopOnFirstIssue(true)
			.WithIssueResolverStrategy(ResolverKind.IgnoreLocal)
			.Build();
		
		await InsertAsync(entry, options, cancellationToken).ConfigureAwait(false);
	}

	/// <summary>
	/// Wraps the entry in a one-element list, turns the scope into a Validator, runs the batch
	/// overload and builds a typed result from its change set.
	/// </summary>
	public async Task<TypedBulkOperationResult<DefaultMemoryEntry>> InsertAsync(DefaultMemoryEntry entry, ValidationScope<DefaultMemoryEntry> options, CancellationToken cancellationToken)
	{
		if (entry == null)
		{
			throw new ArgumentNullException(nameof(entry));
		}
		
		if (options == null!)
		{
			throw new ArgumentNullException(nameof(options));
		}
		
		IEnumerable<DefaultMemoryEntry> entries = new List<DefaultMemoryEntry>(1) { entry };
		var o = new Validator<DefaultMemoryEntry>(options);
		TypedChangeSet<DefaultMemoryEntry> result = await InsertAsync(entries, o, cancellationToken).ConfigureAwait(false);
		
		return result.BuildResult();
	} 

	/// <summary>
	/// Core insert path that every other insert overload ends in; entries reach the database only
	/// as the Insert side of the resolved delta, and the Delete side removes existing rows.
	/// </summary>
	public async Task<TypedChangeSet<DefaultMemoryEntry>> InsertAsync(IEnumerable<DefaultMemoryEntry> entries, Validator<DefaultMemoryEntry> options, CancellationToken cancellationToken)
	{
		if (entries == null!)
		{
			throw new ArgumentNullException(nameof(entries));
		}
		
		if (options == null!)
		{
			throw new ArgumentNullException(nameof(options));
		}
		
		// An empty batch returns the shared empty change set before any database context or
		// transaction is opened.
		if (!entries.Any())
		{
			return TypedChangeSet<DefaultMemoryEntry>.Empty;
		}
		
		using DatabaseContext db = contextFactory.GetDatabaseContext();
		
        // Joining the caller's transaction makes these deletes and inserts commit or roll back
        // together with the caller's other work; without one, a local one keeps them together.
        if (options.Transaction is { } t)
        {
            await db.Database.UseTransactionAsync(t, cancellationToken).ConfigureAwait(false);
        }
        using var localTransaction = options.Transaction is null ? await db.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false) : null;
		
		ValidationOutcome<DefaultMemoryEntry> issueResolverResult;
		
		// With Skip set, every entry is treated as an insert as given and no conflict check
		// against stored backups is made.
		if (!options.Validation.Skip)
		{
			issueResolverResult = await ResolveValidationIssuesAsync(
				db,
				entries,
				options.Validation,
				cancellationToken
			).ConfigureAwait(false);
		}
		else
		{
			issueResolverResult = ValidationOutcome<DefaultMemoryEntry>.Create(entries);
		}

		Dictionary<Entities.Backup, DefaultMemoryEntry> backupBackupEntryMap = issueResolverResult.Delta.Insert.ToDictionary(
			static i => new Entities.Backup(i),
			static i => i
		);
        
		// Existing rows marked for deletion are removed before the new rows are added, inside the
		// same transaction, so a replaced backup and its successor are never both stored.
		IEnumerable<int> uuidsToDelete = issueResolverResult.Delta.Delete.Select(static i => i.Id);
		await db.DeleteAllByIdAsync<Entities.Backup>(uuidsToDelete, cancellationToken).ConfigureAwait(false);

		await db.Backups.AddRangeAsync(backupBackupEntryMap.Keys, cancellationToken).ConfigureAwait(false);
		await db.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
		// Only a transaction opened here is committed; a caller's transaction is left for the
		// caller to commit, and an uncommitted local one rolls back when disposed.
		if (localTransaction is not null) await localTransaction.CommitAsync(cancellationToken).ConfigureAwait(false);
		
		// After the save, each new Backup entity carries its stored Id; copying it to the matching
		// entry lets the caller see the key without a reload.
		foreach ((Entities.Backup backup, DefaultMemoryEntry entry) in backupBackupEntryMap)
		{
			entry.Id = backup.Id;
		}

        return ChangeSet.FromIssueResolverResult(issueResolverResult);
	}

	/// <summary>
	/// Empties the Backups table under the caller's transaction; nothing is committed here.
	/// </summary>
	public async Task DeleteAllAsync(DbTransaction? transaction, CancellationToken cancellationToken)
	{
		using DatabaseContext db = contextFactory.GetDatabaseContext();
        await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);
		await db.Database.DeleteAllAsync(nameof(DatabaseContext.Backups), cancellationToken).ConfigureAwait(false);
	}
	
	/// <summary>
	/// Groups the entries against stored backups, honouring StopOnFirstIssue, then resolves the
	/// groups as one batch with the store chosen for the scope's resolver kind; an unsupported kind
	/// throws ArgumentOutOfRangeException before any grouping.
	/// </summary>
	private async Task<ValidationOutcome<DefaultMemoryEntry>> ResolveValidationIssuesAsync(DatabaseContext databaseContext, IEnumerable<DefaultMemoryEntry> entriesToInsert, ValidationOptions<DefaultMemoryEntry> options, CancellationToken cancellationToken)
	{
		var entryValidator = new BackupProcessor(databaseContext.Backups);
		var validationIssueResolver = new QueryResolver<DefaultMemoryEntry>();
		var validatorOptions = new EntryValidatorOptions { StopOnFirstIssue = options.StopOnFirstIssue };
		EntryStore<DefaultMemoryEntry> validationIssueResolverStrategy = strategyProvider.CreateStore(options.IssueResolverStrategy, databaseContext);
		
		EntryValidationResult<DefaultMemoryEntry> validationResult = await entryValidator.CreateGroupsAsync(entriesToInsert, validatorOptions, cancellationToken).ConfigureAwait(false);
		return await validationIssueResolver.ResolveBatch(validationResult, validationIssueResolverStrategy, cancellationToken).ConfigureAwait(false);
	}
}
