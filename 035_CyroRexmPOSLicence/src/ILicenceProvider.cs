/*
 * Loads and saves the product licence asynchronously, and provides a change token so callers can
 * react when the licence changes.
 */
using Microsoft.Extensions.Primitives;
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence
{
    public interface ILicenceProvider
    {
        IChangeToken GetLicenceChangeToken();
        Task<ProductLicence> LoadLicence(CancellationToken cancellationToken);
        Task SaveLicence(ProductLicence licence, CancellationToken cancellationToken);
    }
}
