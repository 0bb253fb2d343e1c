using App.Device;
using App.RegistrationSync;
using App.Transport;
using ReceiptMapping;
using System.Threading.Tasks;

namespace LicenseVerification;

/// <summary>
///     Provides information for SD card storage.
/// </summary>
internal sealed class ChduInfoProvider : IChduInfoProvider
{
    /// <summary>
    ///     Gets the shared instance.
    /// </summary>
    public static ChduInfoProvider Instance { get; } = new ChduInfoProvider();

    /// <inheritdoc/>
    public Task<ProviderInfo> ReadInfoAsync(string cardId)
    {
        // The cached drive for this card id must implement IReleaseNotifier or the cast throws.
        var status = ((IReleaseNotifier)DriveCache.Get(cardId)).GetStatus();
        // The version stays null when the status holds no readable version data, and the serial
        // number is still returned.
        var chduVersion = VersionInfo.TryRead(status, out var data) ? data.ChduVersion.ToString() : default;
        return Task.FromResult(new ProviderInfo(status.CardId.ProductSerialNumberHex, chduVersion));
    }
}
