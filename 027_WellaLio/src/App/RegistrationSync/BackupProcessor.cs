/*
 * Groups DefaultMemoryEntry items by checking them against a Backup query, as the subclass step of
 * the base ProcessAsync flow. AddressIndex returns the entries keyed by uint, and each key's group
 * becomes one DuplicateGroup with default apply options.
 */
using CashRegister;
using Commands;
using ConflictResolution;
using Exchange;
using WellaLio.Storage.Indexing.Domain.Entities;
using Storage;

namespace App.RegistrationSync;

internal sealed class BackupProcessor :
    ProcessorBase<DefaultMemoryEntry>
{
    /// <summary>
    /// The query is stored unexecuted and handed to AddressIndex on each call.
    /// </summary>
    private readonly IQueryable<Backup> database;

    public BackupProcessor(IQueryable<Backup> database)
    {
        this.database = database;
    }

    protected override async Task<IEnumerable<DuplicateGroup<DefaultMemoryEntry>>> CreateGroupsAsync(IEnumerable<DefaultMemoryEntry> entities, QueryOptions queryOptions, CancellationToken cancellationToken)
    {
        List<DuplicateGroup<DefaultMemoryEntry>> results = [];

        IEnumerable<IGrouping<uint, EntryHandle<DefaultMemoryEntry>>> groups = await AddressIndex.ValidateWithRepository<DefaultMemoryEntry, Backup>(
            database,
            entities,
            queryOptions,
            cancellationToken)
            .ConfigureAwait(false);

        foreach (IGrouping<uint, EntryHandle<DefaultMemoryEntry>> group in groups)
        {
            // Each uint group becomes exactly one DuplicateGroup; if AddressIndex returns no
            // groups, the result is an empty list rather than null.
            results.Add(new DuplicateGroup<DefaultMemoryEntry>(ApplyOptions.Default, group));
        }

        return results;
    }
}
