/*
 * Holds one Chdu connection on a serial port, which the factory creates for the ChduLite model. It
 * reads the device's serial number as invariant-culture text and closes the connection when
 * disposed.
 */
using Microsoft.Extensions.Logging;
#nullable enable
using CyroRex.ChduLite;
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.GardaVio;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal sealed class ChduLiteStorage : IChduStorage, IDisposable
    {
        private readonly Chdu chdu;
        private bool disposed;

        public ChduLiteStorage(string portName, int printerBaudRate, TimeSpan responseTimeout, ILoggerFactory loggerFactory)
        {
            chdu = new Chdu(portName, responseTimeout, responseTimeout, loggerFactory);
        }

        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            // Every call asks the device for its serial number.
            var result = await chdu.GetSerialNumberAsync(cancellationToken).ConfigureAwait(false);
            // Invariant culture keeps the number's text the same whatever the machine's regional
            // settings.
            return result.SerialNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing; the connection is released only on
            // the first.
            if (!disposed)
            {
                if (disposing)
                {
                    chdu.Dispose();
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
