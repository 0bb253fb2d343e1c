/*
 * Provides the design-time SQLite context factory, a base validator that merges per-group apply
 * results into one change plan, and an abstract factory for entry stores.
 */
using Access;
using Commands;
using ConflictResolution;
using Exchange;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using WellaLio.Storage.Indexing;
using System.Diagnostics.CodeAnalysis;
using WellaLio.Storage.Indexing.Domain;

namespace App.RegistrationSync;

#nullable enable

/// <summary>
/// EF Core design-time tools call this to build the context outside the running app, using the
/// index connection string.
/// </summary>
internal class DatabaseContextFactory : IDesignTimeDbContextFactory<DatabaseContext>
{
	[SuppressMessage("IDisposableAnalyzers.NullAnalysis", "IDISP001:Dispose created", Justification = nameof(IDesignTimeDbContextFactory<DatabaseContext>.CreateDbContext))]
	public DatabaseContext CreateDbContext(string[] args)
	{
		var optionsBuilder = new DbContextOptionsBuilder<DatabaseContext>();

		optionsBuilder.UseSqlite(IndexFileHelper.GetIndexConnectionString());

		return new DatabaseContext(optionsBuilder.Options);
	}
}

internal abstract class EntryStoreBase<T> : IBatchValidator<T>
	where T : StorageEntry
{
	protected abstract Task<OperationResult<T>> ApplyEntriesAsync(
		IReadOnlyCollection<T> entriesToSave,
		ApplyOptions options,
		IReadOnlyCollection<EntryIndexGroup<T>> entries,
		CancellationToken cancellationToken);

	public async Task<EntryChangePlan<T>> ValidateBatch(
		IReadOnlyCollection<T> entriesToSave,
		IReadOnlyCollection<EntryGroup<T>> updates,
		CancellationToken cancellationToken)
	{
		if (updates == null)
		{
			throw new ArgumentNullException(nameof(updates));
		}

		// With no groups nothing is applied and the plan holds only the saves.
		if (updates.Count == 0)
		{
			return new EntryChangePlan<T>(entriesToSave);
		}

		var result = OperationResult<T>.Empty;

		foreach (var update in updates)
		{
			var changeResult = await this.ApplyEntriesAsync(
				entriesToSave,
				update.Index,
				update.Entries,
				cancellationToken).ConfigureAwait(false);

			// Groups apply one at a time, so two groups give Merge(Merge(Empty, r1), r2), and
			// those merged deletions go into the plan with the saves and updates.
			result = OperationResult<T>.Merge(new[] { result, changeResult });
		}

		return new EntryChangePlan<T>(entriesToSave, updates, result.EntriesToDelete);
	}
}

internal abstract class EntryProviderBase<TEntry>
	where TEntry : StorageEntry
{
	/// <summary>
	/// Subclasses choose the store implementation from the resolver kind, over the given database
	/// context.
	/// </summary>
	public abstract EntryStore<TEntry> CreateStore(ResolverKind kind, DatabaseContext database);
}
