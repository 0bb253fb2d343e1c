/*
 * Returns all DKP strings asynchronously and raises Changed when that set may have changed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence.Services
{
    public interface ILicencableFiscalsProvider
    {
        event EventHandler? Changed;
        Task<string[]> GetAllDKPsAsync(CancellationToken cancellationToken);
    }
}
