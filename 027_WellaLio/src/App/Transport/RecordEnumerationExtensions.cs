using System.Collections;
using Messages;
using ReceiptMapping;

namespace App.Transport;

/// <summary>
/// Provides extension methods for enumerating log records from an address translator.
/// </summary>
internal static class RecordEnumerationExtensions
{
    /// <summary>
    /// Enumerates log records starting from the specified address.
    /// </summary>
    /// <param name="self">The address translator.</param>
    /// <param name="start">The starting address to enumerate from.</param>
    /// <param name="status">The storage status to use. If null, the status is retrieved from the address translator.</param>
    /// <returns>An enumerator of log records starting from the specified address.</returns>
    public static IEnumerator<Record2> EnumerateRecords(this IReleaseNotifier self, BlockAddress start = default, IStatusBlock? status = null)
    {
        // Enumerates records from start onward up to and including MaxUsedAddress.
        var actualStatus = status ?? self.GetStatus();

        var maxUsedAddress = actualStatus.MaxUsedAddress;

        if (maxUsedAddress is null)
        {
            // On empty storage the shared empty enumerator is returned instead of an error.
            return EmptyRecordEnumerator.Instance;
        }

        return new AddressRangeEnumerator(self, maxUsedAddress.Value, start);
    }

    /// <summary>
    /// Enumerates log records starting from the specified address.
    /// </summary>
    /// <param name="self">The address translator.</param>
    /// <param name="start">The starting address to enumerate from.</param>
    /// <param name="status">The storage status to use. If null, the status is retrieved from the address translator.</param>
    /// <returns>An enumerator of log records starting from the specified address.</returns>
    public static IEnumerator<Record2> EnumerateRecordsFrom(this IReleaseNotifier self, BlockAddress? start = default, IStatusBlock? status = null)
    {
        var actualStatus = status ?? self.GetStatus();

        var maxUsedAddress = actualStatus.MaxUsedAddress;

        if (maxUsedAddress is null)
        {
            return EmptyRecordEnumerator.Instance;
        }

        // With no start given, enumeration begins at the newest used address.
        var actualStart = start ?? maxUsedAddress.Value;

        // A start beyond the used area cannot point at any written record, so it is rejected.
        if (actualStart > maxUsedAddress.Value)
        {
            throw new ArgumentOutOfRangeException(
                nameof(start),
                $"{Strings.StartRecordIsNewerPrefix()}{actualStart}{Strings.StartRecordIsNewerInfix()}{maxUsedAddress.Value}{Strings.StartRecordIsNewerSuffix()}"
            );
        }

        // This enumerator is not bounded by MaxUsedAddress, unlike EnumerateRecords.
        return ((IBlockDevice)self).EnumerateBlocksFrom(actualStart);
    }

    /// <summary>
    /// Enumerates log records starting from the specified address.
    /// </summary>
    /// <param name="self">The block device.</param>
    /// <param name="start">The starting address to enumerate from.</param>
    /// <returns>An enumerator of log records starting from the specified address.</returns>
    public static IEnumerator<Record2> EnumerateBlocksFrom(this IBlockDevice self, BlockAddress start)
    {
        return new RecordForwardEnumerator(self, start);
    }

    /// <summary>
    /// Enumerates log records starting from the last used address until the specified address.
    /// </summary>
    /// <param name="self">The address translator.</param>
    /// <param name="until">The address until which log records are enumerated.</param>
    /// <param name="status">The storage status to use. If null, the status is retrieved from the address translator.</param>
    /// <returns>An enumerator of log records starting from the last used address until the specified address.</returns>
    public static IEnumerator<Record2> EnumerateRecordsSince(this IReleaseNotifier self, BlockAddress until, IStatusBlock? status = null)
    {
        // Enumerates the records from until up to the last used block; the window's end is
        // exclusive, so it ends one block after MaxUsedAddress.
        var actualStatus = status ?? self.GetStatus();

        var maxUsedAddress = actualStatus.MaxUsedAddress;

        return maxUsedAddress is null
            ? EmptyRecordEnumerator.Instance
            : new AddressWindowEnumerator(self, until, maxUsedAddress.Value + 1);
    }
}
