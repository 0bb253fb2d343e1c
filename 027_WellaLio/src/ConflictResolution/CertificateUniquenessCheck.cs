/*
 * Applies the same primary-key uniqueness rule to DailyReportEntry items, backed by certificate
 * lookups in the DatabaseContext. The inherited TryGetKnownEntities pairs reference and known
 * entries with DailyReportEntry.AreEqual, and the synchronous comparison is moved onto the thread
 * pool. Any constraint other than PrimaryKey is rejected, and a failed match becomes a
 * UniqueConstraintStorageException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using WellaLio;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace ConflictResolution;

sealed class CertificateUniquenessCheck : ResolverBase<DailyReportEntry>
{
    readonly DatabaseContext context;

    internal CertificateUniquenessCheck(DatabaseContext context)
        => this.context = context;

    OperationResult<DailyReportEntry> ApplyEntries(
        IReadOnlyCollection<DailyReportEntry> referenceEntities,
        ApplyOptions constraint,
        IReadOnlyCollection<DailyReportEntry> knownEntities)
    {
        // Non-PrimaryKey options fail at once through the base class's CreateException.
        if (constraint != ApplyOptions.PrimaryKey)
            throw CreateException(constraint);

        // Equality here is DailyReportEntry.AreEqual with true as its last argument; the resolved
        // result is returned only on success.
        if (!TryGetKnownEntities(
            referenceEntities,
            knownEntities,
            (x, y) => DailyReportEntry.AreEqual(x, y, true),
            out var result))
        {
            // The reported type and Address belong to the first known entry; First throws
            // InvalidOperationException if that collection is empty.
            var firstReferenceEntity = knownEntities.First();
            throw new UniqueConstraintStorageException(
                $"""
                {Resx.ConstraintViolated}
                {nameof(constraint)}: {constraint}
                {Resx.EntityType}: {firstReferenceEntity.GetType().Name}
                {Resx.UniqueProperties}: {firstReferenceEntity.Address}
                """);
        }

        return result;
    }

    protected override Task<OperationResult<DailyReportEntry>> ApplyEntriesAsync(
        IReadOnlyCollection<DailyReportEntry> referenceEntities,
        ApplyOptions constraint,
        IReadOnlyCollection<DailyReportEntry> knownEntities,
        CancellationToken cancellationToken)
    {
        // Cancellation is honoured only before the work starts; ApplyEntries runs to completion
        // once begun.
        return Task.Run(() => ApplyEntries(
            referenceEntities,
            constraint,
            knownEntities), cancellationToken);
    }

    protected override async Task<IReadOnlyCollection<DailyReportEntry>>
        FindExistingByIdsAsync(
        IEnumerable<int> referenceEntitiesIds,
        CancellationToken cancellationToken)
    {
        // Delegates the id lookup to FindCertificatesByIdAsync without resuming on the captured
        // context.
        return await context.FindCertificatesByIdAsync(referenceEntitiesIds, cancellationToken)
            .ConfigureAwait(false);
    }
}
