/*
 * Immutable pairing of a serial port name with a storage model; neither value is validated.
 */
using WellaLio.Core.Data;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class ChduSerialDeviceInfo
    {
        public ChduSerialDeviceInfo(string portName, StorageModel model)
        {
            PortName = portName;
            Model = model;
        }

        public string PortName { get; }

        public StorageModel Model { get; }
    }
}
