/*
 * Supplies fixed sample data for Swagger documentation through the Swashbuckle examples filter.
 * The nested provider returns two storage device DTOs as the example of a successful response.
 */
using System.Collections.Generic;
using Swashbuckle.AspNetCore.Filters;
using WellaLio.API.DTOs;

namespace WellaLio.API.Controllers.Examples
{
    public static class StorageControllerExamples
    {
        internal sealed class SuccessfulResultExample : IExamplesProvider<ICollection<StorageDeviceDTO>>
        {
            public ICollection<StorageDeviceDTO> GetExamples()
            {
                // The array works as the required ICollection, but it has a fixed size, so calling
                // Add or Remove on the result throws NotSupportedException.
                return new []
                {
                    new StorageDeviceDTO
                    {
                        // Both entries are sample values that show the device type, USB vendor and
                        // product identifiers, serial port and storage model.
                        Type = WellaLio.DeviceType.SdCard,
                        VendorName = "Silicon Labs",
                        VendorId = 0x10C4,
                        ProductName = "CP2102N USB to UART Bridge Controller",
                        ProductId = 0xEA60,
                        SerialPortName = "COM3",
                        StorageModel = WellaLio.StorageModel.ChduSk,
                    },

                    new StorageDeviceDTO
                    {
                        Type = WellaLio.DeviceType.SdCard,
                        VendorName = "Microsoft",
                        VendorId = 0x483,
                        ProductName = "CHDU Lite VCP",
                        ProductId = 0x5740,
                        SerialPortName = "COM4",
                        StorageModel = WellaLio.StorageModel.ChduLite,
                    },
                };
            }
        }
    }
}
