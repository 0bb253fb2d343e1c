/*
 * Pairs a resolver with a factory for each of three entry types. Each factory passes its
 * DatabaseContext to a new resolver. Each resolver accepts only its own ApplyOptions value and
 * rejects any other. It then loads the stored records for the given index groups with a
 * type-specific lookup. Finally it hands the entries, the stored records and an equality test to
 * the shared ResolveEntries.
 */
using WellaLio.Storage.Indexing.Domain;
namespace App.RegistrationSync;

using global::WellaLio.Storage.Indexing;
using Access;
using App.Printing.Storage;
using ConflictResolution;
using Exchange;
using Messages;
using Storage;

internal sealed class CertificateResolverFactory : EntryResolver<DailyReportEntry>
{
	public CertificateResolverFactory(DatabaseContext dbContext) : base(new CertificateResolver(dbContext)) { }
}

internal sealed class CertificateResolver : EntryResolverBase<DailyReportEntry>
{
	private readonly DatabaseContext _dbContext;

	internal CertificateResolver(DatabaseContext dbContext)
	{
		_dbContext = dbContext;
	}

	protected override async Task<OperationResult<DailyReportEntry>> ApplyEntriesAsync(IReadOnlyCollection<DailyReportEntry> entries, ApplyOptions options, IReadOnlyCollection<EntryIndexGroup<DailyReportEntry>> entriesToResolve, CancellationToken cancellationToken)
	{
		// A resolver handles a single option value, so a request routed to the wrong resolver
		// fails here before any database access.
		if (options != ApplyOptions.Certificates)
			throw new ArgumentOutOfRangeException(Strings.ArgumentOutOfRangeMessage());

		// The certificate lookup is applied across all index groups, and its combined results
		// serve as the stored side of the comparison.
		var db = await QueryExtensions.FindAllAsync(entriesToResolve, _dbContext.FindCertificatesByIdAsync, cancellationToken).ConfigureAwait(false);

		// Passing true to AreEqual is the mode this resolver uses for every comparison.
		return ResolveEntries(entries, db, ((DailyReportEntry x, DailyReportEntry y) => DailyReportEntry.AreEqual(x, y, true)));
	}
}

internal sealed class IdentityResolverFactory : EntryResolver<ShiftReportEntry>
{
	public IdentityResolverFactory(DatabaseContext dbContext) : base(new IdentityResolver(dbContext)) { }
}

internal sealed class IdentityResolver : EntryResolverBase<ShiftReportEntry>
{
	private readonly DatabaseContext _dbContext;

	internal IdentityResolver(DatabaseContext dbContext)
	{
		_dbContext = dbContext;
	}

	protected override async Task<OperationResult<ShiftReportEntry>> ApplyEntriesAsync(IReadOnlyCollection<ShiftReportEntry> entries, ApplyOptions options, IReadOnlyCollection<EntryIndexGroup<ShiftReportEntry>> entriesToResolve, CancellationToken cancellationToken)
	{
		// Only the Identities option is accepted here.
		if (options != ApplyOptions.Identities)
			throw new ArgumentOutOfRangeException(Strings.ArgumentOutOfRangeMessage());

		var db = await QueryExtensions.FindAllAsync(entriesToResolve, _dbContext.FindIdentitiesByIdAsync, cancellationToken).ConfigureAwait(false);

		// Equality uses the same true flag as the certificate resolver, applied to shift report
		// entries.
		return ResolveEntries(entries, db, ((ShiftReportEntry x, ShiftReportEntry y) => ShiftReportEntry.AreEqual(x, y, true)));
	}
}

internal sealed class UnknownResolverFactory : EntryResolver<FreeSpaceEntry>
{
	public UnknownResolverFactory(DatabaseContext dbContext) : base(new UnknownResolver(dbContext)) { }
}

internal sealed class UnknownResolver : EntryResolverBase<FreeSpaceEntry>
{
	private readonly DatabaseContext _dbContext;

	internal UnknownResolver(DatabaseContext dbContext)
	{
		_dbContext = dbContext;
	}

	protected override async Task<OperationResult<FreeSpaceEntry>> ApplyEntriesAsync(IReadOnlyCollection<FreeSpaceEntry> entries, ApplyOptions options, IReadOnlyCollection<EntryIndexGroup<FreeSpaceEntry>> entriesToResolve, CancellationToken cancellationToken)
	{
		if (options != ApplyOptions.Unknowns)
			throw new ArgumentOutOfRangeException(Strings.ArgumentOutOfRangeMessage());

		var db = await QueryExtensions.FindAllAsync(entriesToResolve, _dbContext.FindUnknownsByIdAsync, cancellationToken).ConfigureAwait(false);

		// Free-space entries are compared with AreFreeSpaceEqual rather than an AreEqual method.
		return ResolveEntries(entries, db, ((FreeSpaceEntry x, FreeSpaceEntry y) => FreeSpaceEntry.AreFreeSpaceEqual(x, y, true)));
	}
}

/// <summary>
/// Adds nothing to EntryStoreBase except a protected constructor, and limits TEntry to StorageEntry
/// types.
/// </summary>
internal abstract class EntryResolverBase<TEntry> : EntryStoreBase<TEntry>
	where TEntry : StorageEntry
{
	protected EntryResolverBase()
	{
	}
}
