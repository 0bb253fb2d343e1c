/*
 * Mutable holder for the index table path, storage model and serial port name read from
 * configuration.
 */
using WellaLio.Core.Data;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class StorageConfiguration
    {
        public string IndexTablePath { get; set; }

        public StorageModel StorageModel { get; set; }

        public string SerialPortName { get; set; }
    }
}
