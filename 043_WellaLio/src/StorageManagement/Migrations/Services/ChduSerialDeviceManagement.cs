/*
 * Finds which serial ports have a recognised CHDU storage attached by asking a chain of model
 * resolvers about each port. The first resolver that recognises a port fixes its model, and ports
 * that no resolver recognises are left out. When no port names are given, every port the system
 * reports is checked.
 */
using WellaLio.Core.Data;
#nullable enable
using WellaLio.Core.Extensions;
using WellaLio.StorageManagement.Migrations.Domain;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal sealed class ChduSerialDeviceManagement : IChduSerialDeviceManagement
    {
        private readonly IReadOnlyList<IChduModelSerialResolver> chduModelResolvers;

        public ChduSerialDeviceManagement(IList<IChduModelSerialResolver> chduModelResolvers)
        {
            // A null resolver list is rejected at construction, so lookups never meet a missing
            // list.
            this.chduModelResolvers = chduModelResolvers?.ToReadOnlyCollection()
                ?? throw new ArgumentNullException(nameof(chduModelResolvers));

        }

        public IReadOnlyCollection<ChduSerialDeviceInfo> GetChduSerialDevices(params string[] serialPortNames)
        {
            if (serialPortNames is null)
            {
                throw new ArgumentNullException(nameof(serialPortNames));
            }

            // An empty array means scan all ports. For example, on a machine with COM1 and COM3
            // where only COM3 resolves, the result holds one device for COM3.
            string[] serialPortNamesNotEmpty = serialPortNames.Length != 0
                            ? serialPortNames
                            : SerialPort.GetPortNames();

            var devices = new List<ChduSerialDeviceInfo>();

            for (int i = 0; i < serialPortNamesNotEmpty.Length; i++)
            {
                var portName = serialPortNamesNotEmpty[i];

                if (TryGetSerialDeviceInfo(portName, out var deviceInfo))
                {
                    devices.Add(deviceInfo);
                }
            }

            return devices.ToReadOnlyCollection();
        }

        private bool TryGetSerialDeviceInfo(string portName, out ChduSerialDeviceInfo deviceInfo)
        {
            // Resolver order matters: a port that two resolvers both recognise gets the model of
            // the earlier one.
            for (int i = 0; i < chduModelResolvers.Count; i++)
            {
                if (chduModelResolvers[i].TryResolve(portName, out var chduModel))
                {
                    deviceInfo = new ChduSerialDeviceInfo(portName, chduModel);

                    return true;
                }
            }

            // Callers must check the return value, because deviceInfo is null on false.
            deviceInfo = null;

            return false;
        }
    }
}
