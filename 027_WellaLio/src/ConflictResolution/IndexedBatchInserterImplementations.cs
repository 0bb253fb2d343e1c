/*
 * Binds four entry types to ThrowInsertBatchValidationIssueResolverStrategy, each through a
 * resolver handed to the base constructor, and defines two of those resolvers. UnknownIdResolver
 * and IdentityResolver follow the same path. ResolverBase first calls FindExistingByIdsAsync to
 * load the stored entries that clash with the batch from DatabaseContext. It then calls
 * ApplyEntriesAsync, which runs the synchronous validation on the thread pool. Each of the two
 * accepts exactly one ApplyOptions value, ThrowException for FreeSpaceEntry and ThrowOnDuplicate
 * for ShiftReportEntry, and throws for every other value.
 */
using App.Printing.Storage;
using CashRegister;
using WellaLio;
using WellaLio.Storage.Indexing;
using Storage;

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Services;

namespace ConflictResolution;

#pragma warning disable IDE1006 // Naming Styles

internal sealed class ThrowingResolverForN(DatabaseContext databaseContext) : ThrowInsertBatchValidationIssueResolverStrategy<DefaultMemoryEntry>(new BackupUniquenessCheck(databaseContext))
{
}

internal sealed class ThrowingResolverForP(DatabaseContext databaseContext) : ThrowInsertBatchValidationIssueResolverStrategy<DailyReportEntry>(new CertificateUniquenessCheck(databaseContext))
{
}

internal sealed class ThrowingResolverForQ(DatabaseContext databaseContext) : ThrowInsertBatchValidationIssueResolverStrategy<ShiftReportEntry>(new IdentityResolver(databaseContext))
{
}

internal sealed class ThrowingResolverForG(DatabaseContext databaseContext) : ThrowInsertBatchValidationIssueResolverStrategy<FreeSpaceEntry>(new UnknownIdResolver(databaseContext))
{
}

/// <summary>
/// Resolves FreeSpaceEntry batches by comparing incoming entries with stored ones through
/// FreeSpaceEntry.AreFreeSpaceEqual, with its flag set to true.
/// </summary>
internal sealed class UnknownIdResolver : ResolverBase<FreeSpaceEntry>
{
    private readonly DatabaseContext databaseContext;

    internal UnknownIdResolver(DatabaseContext databaseContext)
    {
        this.databaseContext = databaseContext;
    }

    /// <summary>
    /// Returns the result from TryValidateAssertion when it succeeds. When it fails, it throws a
    /// UniqueConstraintStorageException naming the type and Address of the first existing entry, so
    /// existing must hold at least one entry on that path.
    /// </summary>
    private OperationResult<FreeSpaceEntry> ResolveUnhandledValidationIssues(IReadOnlyCollection<FreeSpaceEntry> original, ApplyOptions strategy, IReadOnlyCollection<FreeSpaceEntry> existing)
    {
        OperationResult<FreeSpaceEntry> result;

        if (strategy == ApplyOptions.ThrowException)
        {
            if (TryValidateAssertion(original, existing, (x, y) => FreeSpaceEntry.AreFreeSpaceEqual(x, y, true), out result) == false)
            {
                var exceptionOrigin = existing.First();
                var exception = new UniqueConstraintStorageException($"{nameof(ApplyOptions)}.{strategy} prevents identity re-use of {exceptionOrigin.GetType().Name}[{exceptionOrigin.Address}].");
                throw exception;
            }
        }
        else
        {
            // Any strategy other than ThrowException gets the generic StorageException built by
            // ResolverBase.CreateException.
            throw CreateException(strategy);
        }

        return result;
    }

    protected override Task<OperationResult<FreeSpaceEntry>> ApplyEntriesAsync(IReadOnlyCollection<FreeSpaceEntry> original, ApplyOptions strategy, IReadOnlyCollection<FreeSpaceEntry> existing, CancellationToken cancellationToken)
    {
        // The token is only observed before the work starts. Once running, validation either
        // completes or throws, and a thrown exception faults the returned task.
        return Task.Run(() => ResolveUnhandledValidationIssues(original, strategy, existing), cancellationToken);
    }

    protected override async Task<IReadOnlyCollection<FreeSpaceEntry>> FindExistingByIdsAsync(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
        return await databaseContext.FindUnknownsByIdAsync(ids, cancellationToken).ConfigureAwait(false);
    }
}

/// <summary>
/// Same flow as UnknownIdResolver, but for ShiftReportEntry: it accepts
/// ApplyOptions.ThrowOnDuplicate and compares entries with ShiftReportEntry.AreEqual.
/// </summary>
internal sealed class IdentityResolver : ResolverBase<ShiftReportEntry>
{
    private readonly DatabaseContext databaseContext;

    internal IdentityResolver(DatabaseContext databaseContext)
    {
        this.databaseContext = databaseContext;
    }

    private OperationResult<ShiftReportEntry> ResolveUnhandledValidationIssues(IReadOnlyCollection<ShiftReportEntry> original, ApplyOptions strategy, IReadOnlyCollection<ShiftReportEntry> existing)
    {
        OperationResult<ShiftReportEntry> result;

        if (strategy == ApplyOptions.ThrowOnDuplicate)
        {
            if (TryValidateAssertion(original, existing, (x, y) => ShiftReportEntry.AreEqual(x, y, true), out result) == false)
            {
                var exceptionOrigin = existing.First();
                var exception = new UniqueConstraintStorageException($"{nameof(ApplyOptions)}.{strategy} prevents identity re-use of {exceptionOrigin.GetType().Name}[{exceptionOrigin.Address}].");
                throw exception;
            }
        }
        else
        {
            throw CreateException(strategy);
        }

        return result;
    }

    protected override Task<OperationResult<ShiftReportEntry>> ApplyEntriesAsync(IReadOnlyCollection<ShiftReportEntry> original, ApplyOptions strategy, IReadOnlyCollection<ShiftReportEntry> existing, CancellationToken cancellationToken)
    {
        return Task.Run(() => ResolveUnhandledValidationIssues(original, strategy, existing), cancellationToken);
    }

    protected override async Task<IReadOnlyCollection<ShiftReportEntry>> FindExistingByIdsAsync(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
        // Loads stored shift report entries through FindIdentitiesByIdAsync, where the free-space
        // resolver uses FindUnknownsByIdAsync instead.
        return await databaseContext.FindIdentitiesByIdAsync(ids, cancellationToken).ConfigureAwait(false);
    }
}

#pragma warning restore IDE1006 // Naming Styles
