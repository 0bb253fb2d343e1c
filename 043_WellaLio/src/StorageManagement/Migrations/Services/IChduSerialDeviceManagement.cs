/*
 * Declares a query that returns device descriptions for the serial port names it is given.
 */
using WellaLio.StorageManagement.Migrations.Domain;
using System.Collections.Generic;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal interface IChduSerialDeviceManagement
    {
        IReadOnlyCollection<ChduSerialDeviceInfo> GetChduSerialDevices(params string[] serialPortNames);
    }
}
