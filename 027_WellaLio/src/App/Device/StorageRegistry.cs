/*
 * Keeps an ordered, lock-guarded list that maps device filters to storage models and optional info
 * providers. Lookups scan the list from the front and return the first entry whose filter accepts
 * the given type, vendor id and product id, so insertion order decides the winner when filters
 * overlap. Default is built once during type initialization by Create. Later Register calls append
 * to whichever instance they are made on.
 */
using CollectionExtensions;
using CommunityToolkit.Diagnostics;
using LicenseVerification;
using WellaLio;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using VatRates;

namespace App.Device;

internal sealed class StorageRegistry
{
    /// <summary>
    /// Filled by Create during static initialization, so the built-in entries exist before any code
    /// reads Default.
    /// </summary>
    public static readonly StorageRegistry Default = Create();

    /// <summary>
    /// Also serves as the lock object for every read and write, since List&lt;T&gt; is not safe for
    /// concurrent Add and enumeration.
    /// </summary>
    private readonly List<RegistrationEntry> entries = new List<RegistrationEntry>();

    public StorageRegistry()
    {
    }

    public RegistrationEntry? FindEntry(DeviceInfo device)
    {
        Guard.IsNotNull(device);
        lock (entries)
        {
            // Unlike TryGetStorageModel, this returns the whole entry, so callers also get
            // InfoProvider. A null device throws via Guard instead of being matched.
            return entries.FirstOrDefault(x => x.Filter.Is(device.Type, device.VendorId, device.ProductId));
        }
    }

    public bool IsRegistered(DeviceType? deviceType, int? vendorId, int? productId)
    {
        return TryGetStorageModel(deviceType, vendorId, productId, out _);
    }

    public bool TryGetStorageModel(DeviceType? deviceType, int? vendorId, int? productId, [NotNullWhen(true)] out StorageModel? storageModel)
    {
        lock (entries)
        {
            var filter = entries.FirstOrDefault(x => x.Filter.Is(deviceType, vendorId, productId));
            if (filter != null)
            {
                storageModel = filter.StorageModel;
                return true;
            }
            storageModel = null;
            return false;
        }
    }

    /// <summary>
    /// Appends without checking for an equal filter, so a new entry never shadows an earlier entry
    /// that matches the same device.
    /// </summary>
    public void Register(ChduVersionFilter filter, StorageModel storageModel, IChduInfoProvider? infoProvider = null)
    {
        Guard.IsNotNull(filter);
        Guard.IsNotNull(storageModel);

        lock (entries)
        {
            var entry = new RegistrationEntry(filter, storageModel, infoProvider);
            entries.Add(entry);
        }
    }

    private static StorageRegistry Create()
    {
        var instance = new StorageRegistry();
        instance.Register(new ChduVersionFilter(DeviceType.SerialPort, 0x10C4, 0xEA60), StorageModel.ChduSk);
        instance.Register(new ChduVersionFilter(DeviceType.SerialPort, 0x10C4, 0xEA60), StorageModel.ChduSk);
        // Adds one serial-port entry per value in ProductCatalog.ProductRanges, each paired with
        // vendor 0x10C4 and ChduSk.
        foreach (var item in ProductCatalog.ProductRanges)
        {
            instance.Register(new ChduVersionFilter(DeviceType.SerialPort, 0x10C4, item), StorageModel.ChduSk);
        }
        instance.Register(new ChduVersionFilter(DeviceType.SerialPort, 0x483, 0x5740), StorageModel.ChduLite);
        instance.Register(new ChduVersionFilter(DeviceType.SerialPort, 0x483, 0x5740), StorageModel.ChduLite);
        instance.Register(new ChduVersionFilter(DeviceType.SerialPort, 0x483, 0x5740), StorageModel.ChduLite);
        instance.Register(new ChduVersionFilter(DeviceType.SerialPort, 0x483, 0x5740), StorageModel.ChduLite);
        // The SD card entry is registered with null vendor and product ids, and it is the only
        // built-in entry that carries an info provider.
        instance.Register(new ChduVersionFilter(DeviceType.SdCard, null, null), StorageModel.SwissBit, ChduInfoProvider.Instance);
        return instance;
    }

    internal class RegistrationEntry
    {
        public RegistrationEntry(ChduVersionFilter filter, StorageModel storageModel, IChduInfoProvider? infoProvider = null)
        {
            Filter = filter;
            StorageModel = storageModel;
            InfoProvider = infoProvider;
        }

        public ChduVersionFilter Filter { get; }

        public StorageModel StorageModel { get; }

        public IChduInfoProvider? InfoProvider { get; }
    }
}
