namespace LicenseVerification;

/// <summary>
/// The serial number and storage version read from a card; the version is null when unreadable.
/// </summary>
internal sealed class ProviderInfo
{
    public ProviderInfo(string serialNumber, string? storageVersion)
    {
        SerialNumber = serialNumber;
        StorageVersion = storageVersion;
    }

    public string SerialNumber { get; }

    public string? StorageVersion { get; }
}
