/*
 * Entity for a storage region known only by Address and BlocksCount, converted to and from
 * FreeSpaceEntry.
 */
using System;
using Exchange;
using Storage;

namespace WellaLio.Storage.Indexing.Entities;

internal sealed class Unknown : MemoryEntryEntity
{
    public Unknown()
    { }

    public Unknown(FreeSpaceEntry entry)
        : base((StorageEntry)entry)
    { }

    public FreeSpaceEntry ToUnknownEntry() =>
        new()
        {
            Id = Id,
            Address = Address,
            BlocksCount = BlocksCount
        };

    /// <summary>
    /// Copies only Address and BlocksCount, so Id keeps its default. ToUnknownEntry, by contrast,
    /// copies Id as well.
    /// </summary>
    public static Unknown From(StorageEntry entry)
    {
        if (entry is null)
        {
            throw new ArgumentNullException(nameof(entry));
        }
        
        var retValue = new Unknown
        {
            Address = entry.Address,
            BlocksCount = entry.BlocksCount
        };
        
        return retValue;
    }
}
