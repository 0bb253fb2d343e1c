using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using App.Device;
using CommunityToolkit.Diagnostics;
using DeviceDiscovery;
using VatRates;

namespace WellaLio;

/// <summary>
/// Manažér ktorý vyhľadáva <see cref="StorageDevice"/> na základe <see cref="IStorageDeviceProvider"/>.
/// </summary>
public sealed class StorageDeviceManager
{
    /// <summary>
    /// Inštancia správcu využívajúca <see cref="SerialPortDeviceLocator"/> a <see cref="SdCardDeviceProvider"/> a <see cref="StorageRegistry.Default"/>.
    /// </summary>
    public static readonly StorageDeviceManager Default = new StorageDeviceManager(
        new List<IStorageDeviceProvider>
        {
            SerialPortDeviceLocator.Instance,
            SdCardDeviceProvider.Instance
        },
        StorageRegistry.Default
    );

    /// <summary>
    /// Private, so Default is the only instance built here; more providers are added through
    /// AddProvider.
    /// </summary>
    private StorageDeviceManager(IEnumerable<IStorageDeviceProvider> providers, StorageRegistry catalog)
    {
        // ToList copies the caller's sequence into a mutable List, which AddProvider appends to;
        // later changes to the caller's collection are not seen.
        Providers = providers is not null
            ? providers.ToList()
            : throw new ArgumentNullException(nameof(providers));

        Catalog = catalog ?? throw new ArgumentNullException(nameof(catalog));
    }

    internal IList<IStorageDeviceProvider> Providers { get; }

    internal StorageRegistry Catalog { get; }

    /// <summary>
    /// Default is static, so a provider added to it is used by every caller of Default from then
    /// on.
    /// </summary>
    internal void AddProvider(IStorageDeviceProvider provider)
    {
        Guard.IsNotNull(provider);
        Providers.Add(provider);
    }

    /// <summary>
    /// Asynchrónne vyhľadá garleLia pamäti spĺňajúce zadané kritériá. 
    /// </summary>
    /// <param name="storageModel">Model vyhledávanej pamäte, alebo <c>Null</c> pre vyhľadanie všetkých podporovaných pamätí. Predvolená hodnota <c>Null</c>.</param>
    /// <param name="location">Lokalita, alebo <c>Null</c> pre prehľadanie všetkých lokalít. Predvolená hodnota <c>Null</c>.</param>
    /// <returns>Úloha vyhľadanie pamätí spĺňajúcich zadané kritériá.</returns>
    public async Task<IImmutableList<StorageDevice>> FindDevicesAsync(StorageModel? storageModel = null, string? location = null)
    {
        var devices = new List<StorageDevice>();

        // SelectMany is lazy: each provider's GetDevices runs only when the loop reaches it, in
        // provider order.
        using var locations = Providers
            .SelectMany(m => m.GetDevices(Catalog))
            .GetEnumerator();

        while (locations.MoveNext())
        {
            var currentLocation = locations.Current;
            var metadata = Catalog.FindEntry(currentLocation);

            // A location with no catalog entry is always skipped. A null model matches any model,
            // and a null or empty location matches any location. Otherwise the location must match
            // exactly and case-sensitively.
            if (metadata is null ||
                storageModel is not null && metadata.StorageModel != storageModel ||
                !String.IsNullOrEmpty(location) && StringComparer.Ordinal.Equals(currentLocation.Location, location) == false)
            {
                continue;
            }

            String? deviceSerialNumber = null;
            String? deviceSoftwareVersion = null;
            var infoProvider = metadata.InfoProvider;
            if (infoProvider is not null)
            {
                // If reading the info fails, the device is still returned, with a null serial
                // number and version.
                try
                {
                    // Devices are queried one after another, not in parallel;
                    // ConfigureAwait(false) keeps continuations off the caller's context.
                    var deviceInfo = await infoProvider.ReadInfoAsync(currentLocation.Location).ConfigureAwait(false);
                    deviceSerialNumber = deviceInfo.SerialNumber;
                    deviceSoftwareVersion = deviceInfo.StorageVersion;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine($"Podarilo sa načítať informáciu Dev­i­cei­n­fo na lokalite {currentLocation.Location}. Výnimka: {exception}");
                }
            }

            var device = new StorageDevice(currentLocation, metadata.StorageModel, deviceSerialNumber, deviceSoftwareVersion);
            devices.Add(device);
        }

        return devices.ToImmutableList();
    }

    /// <summary>
    /// Vyhľadá garleLia pamäti spĺňajúce zadané kritériá.
    /// </summary>
    /// <param name="storageModel">Model vyhledávanej pamäte, alebo <c>Null</c> pre vyhľadanie všetkých podporovaných pamätí. Predvolená hodnota <c>Null</c>.</param>
    /// <param name="location">Lokalita, alebo <c>Null</c> pre prehľadanie všetkých lokalít. Predvolená hodnota <c>Null</c>.</param>
    /// <returns>Postupnosť nájdených pamätí spĺňajúcich zadané kritériá.</returns>
    public IEnumerable<StorageDevice> FindDevices(StorageModel? storageModel = null, string? location = null)
    {
        // Iterator method: providers are queried only when the result is enumerated, and again on
        // every enumeration.
        using var locations = Providers
            .SelectMany(m => m.GetDevices(Catalog))
            .GetEnumerator();

        while (locations.MoveNext())
        {
            var currentLocation = locations.Current;
            var metadata = Catalog.FindEntry(currentLocation);

            if (metadata is null ||
                storageModel is not null && metadata.StorageModel != storageModel ||
                !String.IsNullOrEmpty(location) && StringComparer.Ordinal.Equals(currentLocation.Location, location) == false)
            {
                continue;
            }

            // Unlike FindDevicesAsync, the info provider is never called here, so serial number
            // and version are always null.
            var device = new StorageDevice(currentLocation, metadata.StorageModel, default, default);
            yield return device;
        }
    }

    /// <summary>
    /// Asynchróne vráti všetky nájdené pamäti. 
    /// </summary>
    /// <returns>Úloha vyhľadanie pamätí spĺňajúcich zadané kritériá.</returns>
    public Task<IImmutableList<StorageDevice>> GetAllDevicesAsync()
    {
        return this.FindDevicesAsync();
    }

    /// <summary>
    /// Vráti všetky nájdené pamäti. 
    /// </summary>
    /// <returns>Úloha vyhľadanie pamätí spĺňajúcich zadané kritériá.</returns>
    public IEnumerable<StorageDevice> GetAllDevices()
    {
        return this.FindDevices();
    }
}
