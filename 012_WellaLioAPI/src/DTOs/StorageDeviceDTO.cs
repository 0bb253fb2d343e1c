/*
 * Describes a connected storage device by vendor, product, serial port and storage model, all
 * copied from a StorageDevice.
 */
using System;
using WellaLio.API.Controllers;
using WellaLio.Configuration;
using WellaLio.Configuration.DTOs;

namespace WellaLio.API.DTOs
{
    public sealed class StorageDeviceDTO
    {
        public StorageDeviceDTO() { }

        public StorageDeviceDTO(StorageDevice device)
        {
            if (device is null)
                throw new ArgumentNullException(nameof(device));

            ProductName = device.ProductName;
            ProductId = device.ProductId;
            VendorName = device.VendorName;
            VendorId = device.VendorId;
            SerialPortName = device.SerialPortName;
            // The device's own model type is translated by ToStorageModel into the StorageModel
            // used by the API, and its Value is stored.
            StorageModel = device.StorageModel.ToStorageModel().Value;
        }


        public string VendorName { get; set; }
        public int VendorId { get; set; }
        public string ProductName { get; set; }
        public int ProductId { get; set; }
        public string SerialPortName { get; set; }
        public StorageModel StorageModel { get; set; }
    }
}
