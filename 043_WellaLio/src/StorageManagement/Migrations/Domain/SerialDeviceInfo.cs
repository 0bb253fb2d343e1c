/*
 * Immutable description of a serial port: its name plus device and bus description strings, all
 * stored as given without any checks.
 */
namespace WellaLio.StorageManagement.Migrations.Domain
{
    public class SerialDeviceInfo
    {
        public SerialDeviceInfo(string portName, string description, string busDescription)
        {
            PortName = portName;
            Description = description;
            BusDescription = busDescription;
        }

        public string PortName { get;}

        public string Description { get; }

        public string BusDescription { get; }
    }
}
