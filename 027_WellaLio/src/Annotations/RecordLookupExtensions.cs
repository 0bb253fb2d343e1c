using System.Diagnostics.CodeAnalysis;
using App.Transport;
using Messages;
using ReceiptMapping;

namespace Annotations;

/// <summary>
/// Provides extension methods for address translation using a translator.
/// </summary>
internal static class RecordLookupExtensions
{
    /// <summary>
    /// Tries to find a log record by address using the specified address translator.
    /// </summary>
    /// <param name="translator">The address translator.</param>
    /// <param name="address">The address to search for.</param>
    /// <param name="status">The status buffer.</param>
    /// <returns>
    /// <see langword="true"/> if a log record with the specified address is found; otherwise, <see langword="false"/>.
    /// </returns>
    public static bool TryReadRecordAt(this IReleaseNotifier translator, BlockAddress address, IStatusBlock? status, [NotNullWhen(true)] out Record2? record)
    {
        // A status supplied by the caller is used as given, which saves re-reading storage but may
        // be out of date.
        var actualStatus = status ?? translator.GetStatus();

        var maxUsedAddress = actualStatus.MaxUsedAddress;

        // A missing MaxUsedAddress means nothing has been written yet, so no record can exist.
        if (maxUsedAddress is null)
        {
            record = null;
            return false;
        }

        // The cast requires the translator to also implement IBlockDevice; if it does not, this
        // throws InvalidCastException.
        return TryReadRecordRange((IBlockDevice)translator, address, maxUsedAddress.Value, out record);
    }

    /// <summary>
    /// Tries to find a log record by address within the specified limit.
    /// </summary>
    /// <param name="translator">The address translator.</param>
    /// <param name="address">The address to search for.</param>
    /// <param name="limit">The address limit.</param>
    /// <returns>
    /// <see langword="true"/> if a log record with the specified address is found; otherwise, <see langword="false"/>.
    /// </returns>
    public static bool TryReadRecordRange(this IBlockDevice translator, BlockAddress address, BlockAddress limit, [NotNullWhen(true)] out Record2? record)
    {
        // Reads the record that starts at address, making sure that a multi-block record does not
        // extend past limit.
        record = null;

        var buffer = translator.ReadBlock(address);

        // The first block holds the data length, and that length decides how many blocks the
        // record occupies.
        if (!RecordFormat.TryReadLength(buffer, out var dataLength))
            return false;

        var blockSize = RecordFormat.GetBlockCount(dataLength);

        if (blockSize == 0)
            throw new InvalidOperationException(Strings.InvalidBlockCount());

        RecordFormat header;

        if (blockSize == 1)
        {
            if (!RecordFormat.TryParse(out header, buffer))
                return false;
        }
        else
        {
            // Example: a 3-block record at address 10 ends at 12, so if limit is 11 the record is
            // rejected.
            var topAddress = address + (blockSize - 1);
            if (topAddress > limit)
                return false;

            var additionalData = translator.ReadBlocks(address + 1, blockSize - 1);

            // The following blocks are joined after the first one into a single contiguous buffer
            // of blockSize * 512 bytes before parsing.
            var data = new byte[blockSize * 512];
            buffer.CopyTo(data, 0);
            additionalData.CopyTo(data, 512);

            var range = new App.Printing.Storage.BlockData(data);

            if (!RecordFormat.TryParse(out header, range))
                return false;
        }

        record = new(address, header);

        return true;
    }

    /// <summary>
    /// Tries to find a log record by address with the specified size.
    /// </summary>
    /// <param name="translator">The address translator.</param>
    /// <param name="address">The address to search for.</param>
    /// <param name="size">The size of the block.</param>
    /// <returns>
    /// <see langword="true"/> if a log record with the specified address is found; otherwise, <see langword="false"/>.
    /// </returns>
    public static bool TryReadRecordBlocks(this IBlockDevice translator, BlockAddress address, int size, [NotNullWhen(true)] out Record2? record)
    {
        // Unlike TryReadRecordRange, the caller supplies the size, so no length header is
        // consulted and no limit is checked.
        var data = translator.ReadBlocks(address, size);

        if (RecordFormat.TryParse(out var header, data))
        {
            record = new Record2(address, header);
            return true;
        }

        record = null;
        return false;
    }

    /// <summary>
    /// Tries to find the latest log record using the specified address translator.
    /// </summary>
    /// <param name="self">The address translator.</param>
    /// <param name="record">The latest log record.</param>
    /// <param name="status">The status object.</param>
    /// <returns>
    /// <see langword="true"/> if the latest log record is found; otherwise, <see langword="false"/>.
    /// </returns>
    public static bool TryReadLastRecord(this IReleaseNotifier self, [NotNullWhen(true)] out Record2? record, IStatusBlock? status = null)
    {
        status ??= self.GetStatus();

        var maxUsedAddress = status.MaxUsedAddress;
        var lastSuccessfulTransactionStartAddress = status.LastSuccessfulTransactionStartAddress;

        // Both addresses are needed to work out the span of the last record; when either is
        // missing there is no record to read.
        if (maxUsedAddress is null || lastSuccessfulTransactionStartAddress is null)
        {
            record = null;
            return false;
        }

        // The end address is inclusive, so a record starting at 5 and ending at 7 spans 3 blocks.
        var blockCount = maxUsedAddress.Value - lastSuccessfulTransactionStartAddress.Value + 1;

        return TryReadRecordBlocks((IBlockDevice)self, lastSuccessfulTransactionStartAddress.Value, (int)(uint)blockCount, out record);
    }
}
