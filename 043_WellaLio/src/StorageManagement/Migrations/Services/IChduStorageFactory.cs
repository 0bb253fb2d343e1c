/*
 * Declares a factory that builds a storage handle from device info.
 */
using WellaLio.StorageManagement.Migrations.Domain;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal interface IChduStorageFactory
    {
        IChduStorage Create(ChduSerialDeviceInfo deviceInfo);
    }
}
