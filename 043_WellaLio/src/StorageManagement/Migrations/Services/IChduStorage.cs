/*
 * Declares a disposable device handle that reads a serial number asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal interface IChduStorage: IDisposable
    {
        /// <summary>
        /// The result is nullable, so callers must handle a missing serial number.
        /// </summary>
        Task<string?> GetSerialNumberAsync(CancellationToken cancellationToken);
    }
}
