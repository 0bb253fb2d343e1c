#if WINDOWS

using WellaLio.Core.Data;
#nullable enable
using WellaLio.StorageManagement.Migrations.Domain;
using System;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal sealed class Win32ChduModelSerialResolver : IChduModelSerialResolver
    {
        public bool TryResolve(string serialPortName, out StorageModel? model)
        {
            var device = Win32DeviceManagement.GetSerialDevice(serialPortName);

            if (device != null)
            {
                return TryResolve(device, out model);
            }

            model = null;

            return false;
        }

        private static bool TryResolve(SerialDeviceInfo deviceInfo, out StorageModel? chduModel)
        {
            if (deviceInfo.Description == "Silicon Labs CP210x USB to UART Bridge")
            {
                chduModel = StorageModel.ChduSk;

                return true;
            }
            else if (deviceInfo.BusDescription?.StartsWith("CHDU Lite", StringComparison.Ordinal) == true)
            {
                chduModel = StorageModel.ChduLite;

                return true;
            }

            chduModel = null;

            return false;
        }
    }
}
#endif
