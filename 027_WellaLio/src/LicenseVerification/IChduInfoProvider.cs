using System.Threading.Tasks;

namespace LicenseVerification;

/// <summary>
/// Reads the serial number and version of a storage card.
/// </summary>
internal interface IChduInfoProvider
{
    Task<ProviderInfo> ReadInfoAsync(string cardId);
}
