/*
 * Declares a try-style lookup that maps a serial port name to a storage model.
 */
using WellaLio.Core.Data;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal interface IChduModelSerialResolver
    {
        bool TryResolve(string serialPortName, out StorageModel model);
    }
}
