/*
 * Exposes the product license asynchronously, allowing a null result, plus an event that hands a
 * ProductLicense to subscribers.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface ILicenseManager
    {
        event EventHandler<ProductLicense>? LicenseChanged;

        Task<ProductLicense?> GetLicenseAsync(CancellationToken cancellationToken);
    }
}
