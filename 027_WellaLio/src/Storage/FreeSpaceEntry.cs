/*
 * A storage entry marking unused blocks, described only by address and block count; two entries
 * are equal only if both are free-space entries and the base comparison agrees.
 */
using System;
using CollectionExtensions;
using Exchange;

namespace Storage;

internal sealed class FreeSpaceEntry : StorageEntry
{
    public override EntryType2 MemoryEntryType
    {
        get => EntryType2.FreeSpace;
    }

    /// <summary>
    /// Copies only Address and BlocksCount, so any other data of the source entry is dropped.
    /// </summary>
    public static FreeSpaceEntry FromEntry(StorageEntry entry)
    {
        if (entry is null)
        {
            throw new ArgumentNullException(
                nameof(entry));
        }

        return new()
        {
            Address = entry.Address,
            BlocksCount = entry.BlocksCount,
        };
    }

    public override bool IsSameAs(StorageEntry? other, bool lenient = false)
    {
        if (this == other)
        {
            return true;
        }

        return other is FreeSpaceEntry && base.IsSameAs(other, lenient);
    }

    public bool IsFreeSpaceEqual(FreeSpaceEntry? other, bool lenient = false)
    {
        return IsSameAs((StorageEntry?)other, lenient);
    }

    /// <summary>
    /// When first is null the check is delegated to second; if both are null the fallback gives
    /// false.
    /// </summary>
    public static bool AreFreeSpaceEqual(FreeSpaceEntry? first, FreeSpaceEntry? second, bool lenient = false)
    {
        if (first is null)
        {
            return second?.IsFreeSpaceEqual(first, lenient) ?? false;
        }

        return first.IsFreeSpaceEqual(second, lenient);
    }
}
