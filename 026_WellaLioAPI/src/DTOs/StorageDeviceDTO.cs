/*
 * Copies a StorageDevice into a JSON transfer object and rebuilds one from it. The device's
 * Location is exposed as SerialPortName. Type, SerialPortName and StorageModel are marked
 * Required.Always, so deserialization fails when any of them is absent.
 */
using CommunityToolkit.Diagnostics;

using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public sealed class StorageDeviceDTO
    {
        public StorageDeviceDTO()
        {
        }

        public StorageDeviceDTO(StorageDevice device)
        {
            // Guard.IsNotNull throws ArgumentNullException for a null device before any field is
            // read.
            Guard.IsNotNull(device, nameof(device));

            Type = device.Type;
            VendorId = device.VendorId;
            VendorName = device.VendorName;
            ProductId = device.ProductId;
            ProductName = device.ProductName;
            SerialPortName = device.Location;
            StorageModel = device.StorageModel;
            SerialNumber = device.SerialNumber;
            StorageVersion = device.StorageVersion;
        }

        [JsonProperty(Required = Required.Always)]
        public DeviceType Type { get; set; }

        public int? VendorId { get; set; }
        public string? VendorName { get; set; }

        public int? ProductId { get; set; }
        public string? ProductName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string SerialPortName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public StorageModel StorageModel { get; set; }
        public string? SerialNumber { get; set; }
        public string? StorageVersion { get; set; }

        public StorageDevice ToStorageDevice()
        {
            // Arguments follow the StorageDevice constructor order, which puts both IDs before
            // both names; keep that order when adding fields.
            return new StorageDevice(Type, VendorId, ProductId, VendorName, ProductName, SerialPortName, StorageModel, SerialNumber, StorageVersion);
        }
    }
}
