using System.Globalization;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Domain;

namespace App.Transport;

/// <summary>
/// What the storage tells of itself, read from a Swissbit card's status: a card is known by its serial number and
/// its version is its firmware version.
/// </summary>
internal static class CardStatusExtensions
{
    private const string VendorName = "Swissbit";
    private const int BlockSize = 512;

    public static ProductId ToProductId(this CardStatus status)
        => new(StorageModel.SwissBit.Name, status.FirmwareVersion.ToString(CultureInfo.InvariantCulture));

    public static StorageInfo ToStorageInfo(this CardStatus status)
    {
        var product = new StorageProductInfo(VendorName, StorageModel.SwissBit.Name, status.FirmwareVersion.ToString(CultureInfo.InvariantCulture), status.CardId.ProductSerialNumberHex);
        // A WORM card is never read-only to its writer: it takes records until its blocks run out.
        var capacity = new StorageCapacity((long)status.UsedBlocksCount * BlockSize, (long)(uint)status.WormSizeInBlocks * BlockSize);
        return new StorageInfo(product, capacity, false);
    }

    /// <summary>The id the card's index table file is named and keyed by.</summary>
    public static StorageId ToFileNameContext(this CardStatus status)
        => new(StorageModel.SwissBit, status.CardId.ProductSerialNumberHex);
}
