using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Printing.Storage;
using CashRegister;
using CollectionExtensions;
using ConflictResolution;
using ExpressionNames;
using Storage;

namespace Commands;

static class CollectionExtensions2
{
    /// <summary>
    /// Splits the request-response pairs of a <see cref="BlockCollection"/> as
    /// <see cref="PartitionMessages(ICollection{StorageEntry})"/> does; the parts the collection lacks are added to
    /// it by their own addresses. Returns the collection.
    /// </summary>
    public static BlockCollection PartitionMessages(BlockCollection collection)
    {
        if (collection is null)
        {
            throw new ArgumentNullException(
                paramName: nameof(collection));
        }

        List<StorageEntry> entries = collection.ToList();

        PartitionMessages((ICollection<StorageEntry>)entries);

        collection.AddNew(entries);

        return collection;
    }

    /// <summary>
    /// Updates the specified collection of <see cref="StorageEntry"/>
    /// instances so that each <see cref="RegistrationBase"/> and <see
    /// cref="ResponseBase"/> is held as a separate item, with its <see
    /// cref="RegistrationBase.Response"/> and <see cref="ResponseBase.Request"/>
    /// references cleared.
    /// </summary>
    /// 
    /// <param name="collection">
    /// The collection of <see cref="StorageEntry"/> instances to be updated.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// <paramref name="collection"/> is <see langword="null"/>.
    /// </exception>
    public static void PartitionMessages(this ICollection<StorageEntry> collection)
    {
        if (collection is null)
        {
            throw new ArgumentNullException(
                paramName: nameof(collection));
        }

        // Requests and responses are reworked on their own; every other entry passes through
        // unchanged.
        List<DocumentRecord> qors = collection.OfType<DocumentRecord>().ToList();

        List<StorageEntry> nonQors = collection.Except(qors).ToList();

        PartitionMessages(qors);

        // Splitting can add entries already present, so duplicates are removed before writing
        // back.
        IEnumerable<StorageEntry> updated = EnumerableExtensions.DistinctWithDefaultComparer(qors.Concat(nonQors));

        // Cleared only after the new contents are fully built, so a failure in the split leaves
        // the collection unchanged.
        collection.Clear();

        EnumerableExtensions.AddRange(collection, updated);
    }

    /// <summary>
    /// Splits request-response pairs in the specified <see
    /// cref="DocumentRecord"/> collection into separate items and clears
    /// their <see cref="ResponseBase.Request"/> and <see
    /// cref="RegistrationBase.Response"/> references.
    /// </summary>
    /// 
    /// <param name="memoryEntries">
    /// The data-base memory entry collection to be updated.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// <paramref name="memoryEntries"/> is <see langword="null"/>.
    /// </exception>
    /// 
    /// <exception cref="ArgumentException">
    /// The <paramref name="memoryEntries"/> sequence contains an item with an
    /// unsupported type.
    /// </exception>
    /// 
    /// <exception cref="InvalidOperationException">
    /// A request and a response within the <paramref name="memoryEntries"/>
    /// collection do not refer back to each other.
    /// </exception>
    public static void PartitionMessages(this ICollection<DocumentRecord> memoryEntries)
    {
        if (memoryEntries is null)
        {
            throw new ArgumentNullException(
                nameof(memoryEntries));
        }

        // Results go into a new list because the input cannot be changed while it is being
        // enumerated.
        Collection<DocumentRecord> updated = new();

        foreach (DocumentRecord memEntry in memoryEntries)
        {
            switch (memEntry)
            {
                case RegistrationBase request:
                {
                    // The link is read before being cleared, so the response can still be added as
                    // its own item.
                    var response = request.Response;

                    request.Response = null;
                    updated.Add(request);

                    if (response is not null)
                    {
                        // A response pointing to another request means the pair is inconsistent,
                        // so the split stops here.
                        if (response.Request is not null and var linkedRequest &&
                            !ReferenceEquals(linkedRequest, request))
                        {
                            throw new InvalidOperationException(
                                Strings.OI());
                        }

                        response.Request = null;
                        // A response that also appears on its own is added twice; the caller
                        // removes duplicates.
                        updated.Add(response);
                    }
                    break;
                }

                case ResponseBase response:
                {
                    var request = response.Request;

                    if (request is not null)
                    {
                        if (request.Response is not null and var linkedResponse &&
                            !ReferenceEquals(linkedResponse, response))
                        {
                            throw new InvalidOperationException(
                                Strings.Oi());
                        }

                        request.Response = null;
                        updated.Add(request);
                    }

                    response.Request = null;
                    updated.Add(response);
                    break;
                }

                // Only requests and responses are accepted; any other record type stops the split.
                default:
                    throw new ArgumentException(
                        Strings.OJ());
            }
        }

        // An exception above leaves memoryEntries untouched, since it is only cleared here.
        memoryEntries.Clear();

        foreach (DocumentRecord item in updated)
        {
            memoryEntries.Add(item);
        }
    }

    /// <summary>
    /// Updates the specified collection of <see cref="StorageEntry"/>
    /// instances by linking each <see cref="RegistrationBase"/> with the
    /// <see cref="ResponseBase"/> that has the same request UUID.
    /// </summary>
    /// 
    /// <param name="collection">
    /// The collection of <see cref="StorageEntry"/> instances to be updated.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// <paramref name="collection"/> is <see langword="null"/>.
    /// </exception>
    public static void PairRequestsWithResponses(this ICollection<StorageEntry> collection)
    {
        if (collection is null)
        {
            throw new ArgumentNullException(
                paramName: nameof(collection));
        }

        List<DocumentRecord> qors = collection.OfType<DocumentRecord>().ToList();

        List<StorageEntry> nonQors = collection.Except(qors).ToList();

        // Pairing swaps the list contents; the merge below restores other entries and removes
        // repeats.
        PairRequestsWithResponses(qors);

        IEnumerable<StorageEntry> updated = EnumerableExtensions.DistinctWithDefaultComparer(qors.Concat(nonQors));

        collection.Clear();

        EnumerableExtensions.AddRange(collection, updated);
    }

    /// <summary>
    /// Updates the specified memory entries collection by linking each
    /// request (<see cref="RegistrationBase"/> instance) with the response
    /// (<see cref="ResponseBase"/> instance) whose <see
    /// cref="ResponseBase.RequestUUID"/> matches the request's UUID. Responses
    /// without a matching request are kept as separate items.
    /// </summary>
    /// 
    /// <param name="collection">
    /// The data-base instance collection to be updated.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// <paramref name="collection"/> is <see langword="null"/>.
    /// </exception>
    public static void PairRequestsWithResponses(this ICollection<DocumentRecord> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(
                nameof(collection));
        }

        // Splitting first drops old links, so every entry is paired again from its UUID alone.
        PartitionMessages(collection);

        IEnumerable<RegistrationBase> requests = collection.OfType<RegistrationBase>().Distinct().ToList();

        // ToDictionary throws when two responses share a request UUID, in any letter case, or one
        // has a null RequestUUID.
        var processed =
            collection
                .OfType<ResponseBase>()
                .Distinct()
                .ToDictionary(
                    _ => _.RequestUUID!,
                    _ => _,
                    StringComparer.OrdinalIgnoreCase);

        Collection<DocumentRecord> updated = new();

        foreach (RegistrationBase request in requests)
        {
            if (processed.TryGetValue(request.UUID, out var response))
            {
                // Removing the match leaves only orphan responses, which are appended after the
                // requests.
                processed.Remove(request.UUID);

                request.Response = response;
                response.Request = request;
            }

            // Requests without a response are kept, with Response left null.
            updated.Add(request);
        }

        EnumerableExtensions.AddRange(updated, processed.Values);

        collection.Clear();

        EnumerableExtensions.AddRange(collection, updated);
    }

    /// <summary>
    /// Appends a <see cref="FreeSpaceEntry"/> to the specified collection
    /// that covers the blocks between the newest entry and the number of
    /// used memory blocks, if there are any.
    /// </summary>
    /// 
    /// <param name="collection">
    /// The block collection to be updated.
    /// </param>
    /// 
    /// <param name="receiptFile">
    /// The memory usage that gives the number of used blocks.
    /// </param>
    public static BlockCollection AddTrailingFreeSpace(this BlockCollection collection, BlockUsage receiptFile)
    {
        // Only when the newest entry ends before the used-block count; e.g. next address 120 and
        // 200 used blocks gives a free entry at 120 spanning 80 blocks.
        if (collection.Newest is StorageEntry newest &&
            newest.NextEntryAddress < receiptFile.MemoryUsedBlocksCount)
        {
            FreeSpaceEntry freeSpace = new()
            {
                Address = newest.NextEntryAddress,
                BlocksCount = receiptFile.MemoryUsedBlocksCount - newest.NextEntryAddress,
            };

            collection.TryAdd(freeSpace);
        }

        return collection;
    }
}
