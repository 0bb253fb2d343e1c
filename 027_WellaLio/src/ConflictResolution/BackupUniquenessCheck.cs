/*
 * Enforces a primary-key uniqueness rule for DefaultMemoryEntry items through two ResolverBase
 * overrides. FindExistingByIdsAsync loads stored backups by id from the shared DatabaseContext.
 * ApplyEntriesAsync compares incoming entries against known ones on a pool thread. Matching is
 * delegated to the inherited TryGetKnownEntities using DefaultMemoryEntry.AreEquivalent, and a
 * failed match becomes a UniqueConstraintStorageException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CashRegister;
using WellaLio;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace ConflictResolution;

sealed class BackupUniquenessCheck : ResolverBase<DefaultMemoryEntry>
{
    readonly DatabaseContext context;

    internal BackupUniquenessCheck(DatabaseContext context)
        => this.context = context;

    OperationResult<DefaultMemoryEntry> ApplyEntries(
        IReadOnlyCollection<DefaultMemoryEntry> referenceEntities,
        ApplyOptions constraint,
        IReadOnlyCollection<DefaultMemoryEntry> knownEntities)
    {
        // Only PrimaryKey is handled; any other option ends in the inherited CreateException
        // before any comparison runs.
        if (constraint != ApplyOptions.PrimaryKey)
            throw CreateException(constraint);

        // AreEquivalent is called with its third argument set to true; when TryGetKnownEntities
        // reports failure, no result is returned.
        if (!TryGetKnownEntities(
            referenceEntities,
            knownEntities,
            (x, y) => DefaultMemoryEntry.AreEquivalent(x, y, true),
            out var result))
        {
            // Message details come from the first known entity; an empty knownEntities makes First
            // throw InvalidOperationException instead.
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

    protected override Task<OperationResult<DefaultMemoryEntry>> ApplyEntriesAsync(
        IReadOnlyCollection<DefaultMemoryEntry> referenceEntities,
        ApplyOptions constraint,
        IReadOnlyCollection<DefaultMemoryEntry> knownEntities,
        CancellationToken cancellationToken)
    {
        // The token only stops the task from starting, since ApplyEntries never reads it.
        return Task.Run(() => ApplyEntries(
            referenceEntities,
            constraint,
            knownEntities), cancellationToken);
    }

    protected override async Task<IReadOnlyCollection<DefaultMemoryEntry>>
        FindExistingByIdsAsync(
        IEnumerable<int> referenceEntitiesIds,
        CancellationToken cancellationToken)
    {
        // The ids pass through unchanged; ConfigureAwait(false) resumes without the caller's
        // synchronization context.
        return await context.FindBackupsByIdAsync(referenceEntitiesIds, cancellationToken)
            .ConfigureAwait(false);
    }
}
