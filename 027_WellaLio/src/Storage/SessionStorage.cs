using System;
using System.Collections.Generic;
using App.RegistrationSync;
using BlockStorage;
using WellaLio;

namespace Storage;

/// <summary>
/// What a storage device's sessions know of the device and pass on from one session to the next:
/// the loaded index table, the block counts read so far, the latest memory entry header, the
/// storage's DIC and product, and the hashes of the unprocessed registration requests.
/// </summary>
internal sealed class SessionStorage
{
    private uint? indexTableBlocksCount;
    private uint? memoryBlocksCount;

    public EntryStore? IndexTable { get; set; }

    public bool IsInitialized { get; set; }

    public global::BlockStorage.ReceiptRecord? LatestMemoryEntryHeader { get; set; }

    public uint? MaxUsedBlocksCountBeforeBackup { get; set; }

    public DistinguishedNameParts? StorageDic { get; set; }

    public StorageProductInfo? StorageProductInfo { get; set; }

    public RequestTracker? UnprocessedRegistrationRequestsHashBuilder { get; set; }

    public uint? GetIndexTableBlocksCount() => indexTableBlocksCount;

    public void SetIndexTableBlocksCount(uint count) => indexTableBlocksCount = count;

    public uint? GetMemoryBlocksCount() => memoryBlocksCount;

    public void SetMemoryBlocksCount(uint count) => memoryBlocksCount = count;

    /// <summary>
    /// Takes a stored entry into account: the index table now reaches at least to the block after
    /// the entry.
    /// </summary>
    public void UpdateFromEntry(StorageEntry entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(nameof(entry));
        }

        if (indexTableBlocksCount is uint count && entry.NextEntryAddress > count)
        {
            indexTableBlocksCount = entry.NextEntryAddress;
        }
    }

    public void UpdateFromEntries(IEnumerable<StorageEntry> entries)
    {
        if (entries == null)
        {
            throw new ArgumentNullException(nameof(entries));
        }

        foreach (StorageEntry entry in entries)
        {
            UpdateFromEntry(entry);
        }
    }

    /// <summary>Forgets everything, so the next session reads the device again.</summary>
    public void Reset()
    {
        IndexTable = null;
        IsInitialized = false;
        LatestMemoryEntryHeader = null;
        MaxUsedBlocksCountBeforeBackup = null;
        StorageDic = null;
        StorageProductInfo = null;
        UnprocessedRegistrationRequestsHashBuilder = null;
        indexTableBlocksCount = null;
        memoryBlocksCount = null;
    }
}
