/*
 * Query helpers over storage entries. Two checks tell whether a sequence holds more than one
 * distinct value or key, one expands a registration record into its request and response, and two
 * compute maxima over storage blocks. FindAllAsync resolves a mixed set of identifiers into loaded
 * entries. It splits the identifiers by entry type and hands each group to FindBackupsById, which
 * keeps entries the groups already hold, batch-loads the rest through a loader delegate and stores
 * each loaded entry back on its group. The loads run one type after another, and the results are
 * joined in that fixed type order.
 */
using System.Collections.ObjectModel;

using App.Printing.Storage;
using CashRegister;
using CollectionExtensions;
using Commands;
using Exchange;
using WellaLio;
using WellaLio.Storage.Indexing;
using Storage;
using WellaLio.Storage.Indexing.Domain;

namespace ConflictResolution;

internal static class QueryExtensions
{
    /// <summary>
    /// Returns true as soon as an element differs from the first under the comparer, and false for
    /// empty or one-element input. Any, First and Skip each enumerate the source, so it must yield
    /// the same items every time. For [1, 1, 2] the loop stops at 2 and returns true.
    /// </summary>
    internal static bool HasVariedValues<TSource>(this IEnumerable<TSource> source, IEqualityComparer<TSource> comparer)
    {
        if (source.Any())
        {
            TSource first = source.First();

            foreach (TSource item in source.Skip(1))
            {
                if (!comparer.Equals(item, first))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as HasVariedValues but on selected keys. The selector runs once for the first item
    /// and once for each later item until a key differs.
    /// </summary>
    internal static bool HasVariedKeys<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IEqualityComparer<TKey> comparer)
    {
        if (source.Any())
        {
            TSource firstSource = source.First();
            TKey firstKey = selector(firstSource);

            foreach (TSource sourceItem in source.Skip(1))
            {
                TKey key = selector(sourceItem);

                if (!comparer.Equals(key, firstKey))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Yields the record first, then its linked partner if one is set. Because this is an iterator,
    /// a record that is neither a RegistrationBase nor a ResponseBase throws only when enumeration
    /// starts, not at the call.
    /// </summary>
    internal static IEnumerable<DocumentRecord> EnumerateMessages(this DocumentRecord extensible)
    {
        if (extensible is RegistrationBase request)
        {
            yield return request;

            if (request.Response is { } response)
            {
                yield return response;
            }
        }
        else if (extensible is ResponseBase response)
        {
            yield return response;

            if (response.Request is { } request2)
            {
                yield return request2;
            }
        }
        else
        {
            throw new ArgumentOutOfRangeException(nameof(extensible));
        }
    }

    internal static uint? MaxLastBlockAddress(this IEnumerable<StorageEntry> blocks)
    {
        // An empty sequence gives 0 rather than null, so this method never returns null.
        return blocks.Any() ? blocks.Max(block => block.LastBlockAddress) : 0;
    }

    public static IndexEntry? MaxBlockRange(this IEnumerable<StorageEntry> blocks)
    {
        if (!blocks.Any())
        {
            return default(IndexEntry);
        }

        // Max orders the IndexEntry values with their default comparer, so the block that wins
        // depends on how IndexEntry compares Address and BlocksCount.
        return blocks.Max(block => new IndexEntry(block.Address, block.BlocksCount));
    }

    /// <summary>
    /// Each OfType pass selects the groups for one entry type. A type with no unresolved ids costs
    /// no loader call.
    /// </summary>
    internal static async Task<IReadOnlyCollection<StorageEntry>> FindAllAsync(this IEnumerable<Identifier> identifiers, DatabaseContext context, CancellationToken cancellationToken)
    {
        Collection<StorageEntry> result = [];

        IReadOnlyCollection<DefaultMemoryEntry> requests = await identifiers.OfType<EntryIndexGroup<DefaultMemoryEntry>>()
                                                                             .FindBackupsById(context.FindBackupsByIdAsync, cancellationToken)
                                                                             .ConfigureAwait(false);

        result.AddRange(requests);

        IReadOnlyCollection<DailyReportEntry> certificates = await identifiers.OfType<EntryIndexGroup<DailyReportEntry>>()
                                                                               .FindBackupsById(context.FindCertificatesByIdAsync, cancellationToken)
                                                                               .ConfigureAwait(false);

        result.AddRange(certificates);

        IReadOnlyCollection<ShiftReportEntry> identities = await identifiers.OfType<EntryIndexGroup<ShiftReportEntry>>()
                                                                             .FindBackupsById(context.FindIdentitiesByIdAsync, cancellationToken)
                                                                             .ConfigureAwait(false);

        result.AddRange(identities);

        IReadOnlyCollection<RegistrationBase> registerCashRegisterRequests = await identifiers.OfType<EntryIndexGroup<RegistrationBase>>()
                                                                                               .FindBackupsById(context.FindRegistrationsByRequestIdAsync, cancellationToken)
                                                                                               .ConfigureAwait(false);

        result.AddRange(registerCashRegisterRequests);

        IReadOnlyCollection<ResponseBase> registerCashRegisterResponses = await identifiers.OfType<EntryIndexGroup<ResponseBase>>()
                                                                                            .FindBackupsById(context.FindRegistrationsByResponseIdAsync, cancellationToken)
                                                                                            .ConfigureAwait(false);

        result.AddRange(registerCashRegisterResponses);

        IReadOnlyCollection<FreeSpaceEntry> unknowns = await identifiers.OfType<EntryIndexGroup<FreeSpaceEntry>>()
                                                                        .FindBackupsById(context.FindUnknownsByIdAsync, cancellationToken)
                                                                        .ConfigureAwait(false);

        result.AddRange(unknowns);

        return result.ToReadOnlyCollection();
    }

    #region Find backups

    private static async Task<IReadOnlyCollection<T>> FindBackupsById<T>(this IEnumerable<EntryIndexGroup<T>> identifiers, EntriesLoader<T> method, CancellationToken cancellationToken)
           where T : StorageEntry
    {
        List<T> result = [];

        // Keeps groups whose declared entry type is T or derives from it. The query is deferred,
        // so it runs again in the loop below.
        var filtered = identifiers.Where(entry => typeof(T).IsAssignableFrom(entry.EntryType));
        var ids = filtered.Where(entry => !entry.HasEntry).Select(entry => entry.Id).ToList();

        List<EntryHandle<T>> queried = [];

        // One batched loader call covers all missing ids. If every group already holds its entry,
        // the loader is skipped.
        if (ids.Count > 0)
        {
            var records = await method(ids, cancellationToken)
                        .ConfigureAwait(false);

            var entries = records.Select(block => new EntryHandle<T>(block));

            queried.AddRange(entries);
        }

        // Walks the groups in their original order. Example: group 3 is held and groups 5 and 7
        // are not. The loader gets [5, 7] and returns only 5, so the result holds 3 and 5, and
        // group 7 is left out without an error.
        foreach (var phantom in filtered)
        {
            if (phantom.HasEntry)
            {
                result.Add(phantom.Entry);
            }
            else if
            (
                queried.FirstOrDefault(candidate => candidate.Id == phantom.Id) is EntryHandle<T> entry &&
                entry.Entry is T item
            )
            {
                // Storing the loaded entry on the group makes HasEntry true, so later lookups of
                // this group skip the loader. Groups that share an id all match the first handle
                // with that id.
                phantom.Update(item);
                result.Add(item);
            }
        }

        return result;
    }

    /// <summary>
    /// Batch loader that receives the ids to fetch. Results are matched back to groups by Id, so
    /// their order does not matter.
    /// </summary>
    internal delegate Task<IReadOnlyCollection<A>> EntriesLoader<A>(IEnumerable<int> ids, CancellationToken cancellationToken) where A : StorageEntry;

    #endregion

    #region Find backup

    /// <summary>
    /// Returns the entry the group holds, or loads one by id. Unlike the batch path, the loaded
    /// entry is not stored back on the group.
    /// </summary>
    private static async Task<T> FindBackupById<T>(this EntryIndexGroup<T> identifier, EntryLoader<T> method, CancellationToken cancellationToken) where T : StorageEntry
    {
        if (identifier.HasEntry)
        {
            return identifier.Entry;
        }

        T entry = await method(identifier.Id, cancellationToken)
                        .ConfigureAwait(false);

        return entry;
    }

    /// <summary>
    /// Single-id loader used by FindBackupById.
    /// </summary>
    internal delegate Task<T> EntryLoader<T>(int id, CancellationToken cancellationToken) where T : StorageEntry;

    #endregion
}
