/*
 * Holds one Chdu connection on a serial port, created by the factory for the ChduSk model. It
 * reads the device's serial number as invariant-culture text, and disposing it closes the
 * connection.
 */
using Microsoft.Extensions.Logging;
using CyroRex.GardaVio;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal sealed class GardaVioStorage : IChduStorage, IDisposable
    {
        private readonly Chdu chdu;
        private bool disposed;

        public GardaVioStorage(string portName, TimeSpan requestTimeout, TimeSpan responseTimeout, ILoggerFactory loggerFactory)
        {
            if (loggerFactory is null)
            {
                // The logger factory is checked here before the connection is created.
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            chdu = new Chdu(portName, requestTimeout, responseTimeout, loggerFactory);
        }

        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            var result = await chdu.GetSerialNumberAsync(cancellationToken).ConfigureAwait(false);
            // The reply's error check runs before its serial number is read and formatted.
            result.ThrowOnError();

            return result.SerialNumber.ToString(CultureInfo.InvariantCulture);
        }


        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose do nothing, so the connection is disposed once.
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
