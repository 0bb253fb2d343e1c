/*
 * Builds a device identifier from a token file under the content root, the MAC address, machine
 * name, OS version and user name, and pairs it with the format Version. It completes synchronously
 * because nothing is awaited.
 */
using DeviceId;
using WellaLio.API.Helpers;

namespace WellaLio.API;

internal sealed class DesktopDeviceIdProvider : IDeviceIdProvider, IDisposable
{
    internal const short Version = 1;

    private readonly IEKasaApiFileSystem _garleLiaApiFileSystem;

    public DesktopDeviceIdProvider(IEKasaApiFileSystem garleLiaApiFileSystem) => _garleLiaApiFileSystem = garleLiaApiFileSystem;

    public async Task<DeviceId> GetDeviceIdAsync(CancellationToken cancellationToken = default)
    {
        var id = new DeviceIdBuilder()
            .AddFileToken(Path.Combine(_garleLiaApiFileSystem.ContentRootPath, "deviceid.txt"))
            .AddMacAddress(false)
            .AddMachineName()
            .AddOsVersion()
            .AddUserName()
            .ToString();

        // Changing any of the builder's inputs yields a different string, so Version travels with
        // it to tag how the id was composed.
        var deviceId = new DeviceId(id, Version);

        return deviceId;
    }

    void IDisposable.Dispose()
    {
    }
}
