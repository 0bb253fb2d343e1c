using CommunityToolkit.Diagnostics;
using VatRates;

namespace App.Device;

/// <summary>
/// The client that asks for a licence verification: the product and its version, the platform it runs on and the
/// .NET runtime version.
/// </summary>
internal sealed class ClientInfo
{
    public ClientInfo(ProviderVersion deviceId, ClientKind operatingSystem, Version runtimeVersion)
    {
        Guard.IsNotNull(deviceId);
        Guard.IsNotNull(operatingSystem);
        Guard.IsNotNull(runtimeVersion);

        DeviceId = deviceId;
        OperatingSystem = operatingSystem;
        RuntimeVersion = runtimeVersion;
    }

    public ProviderVersion DeviceId { get; }

    public ClientKind OperatingSystem { get; }

    public Version RuntimeVersion { get; }
}
