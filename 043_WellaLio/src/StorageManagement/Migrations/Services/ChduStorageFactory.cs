/*
 * Turns a detected serial device into the storage object that can talk to it. It picks the
 * implementation from the device's model and passes in the shared timeout, baud-rate and logging
 * settings.
 */
using Microsoft.Extensions.Logging;
using WellaLio.Core.Data;
using WellaLio.StorageManagement.Migrations.Domain;
using System;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal sealed class ChduStorageFactory : IChduStorageFactory
    {
        private readonly ILoggerFactory loggerFactory;
        private readonly ChduStorageFactoryConfiguration configuration;

        public ChduStorageFactory(ChduStorageFactoryConfiguration configuration, ILoggerFactory loggerFactory)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
        }

        public IChduStorage Create(ChduSerialDeviceInfo deviceInfo)
        {
            if (deviceInfo is null)
            {
                throw new ArgumentNullException(nameof(deviceInfo));
            }

            // ChduSk devices use ResponseTimeout for both the request and the response timeout.
            if (deviceInfo.Model == StorageModel.ChduSk)
            {
                return new GardaVioStorage(deviceInfo.PortName, configuration.ResponseTimeout, configuration.ResponseTimeout, loggerFactory);
            }
            else if (deviceInfo.Model == StorageModel.ChduLite)
            {
                // ChduLite devices get the port, the printer baud rate and the response timeout.
                return new ChduLiteStorage(deviceInfo.PortName, configuration.PrinterBaudrate, configuration.ResponseTimeout, loggerFactory);
            }

            // Any model other than the two above ends here with an exception.
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Plain settable values with no checks; whoever fills them decides the timeout and baud rate
    /// that every created storage gets.
    /// </summary>
    internal sealed class ChduStorageFactoryConfiguration
    {
        public int PrinterBaudrate { get; set; }

        public TimeSpan ResponseTimeout { get; set; }
    }
}
