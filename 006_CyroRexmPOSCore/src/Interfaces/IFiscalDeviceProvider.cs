/*
 * Resolves an IFiscalDevice asynchronously by its fiscal name, and the lookup can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IFiscalDeviceProvider
    {
        Task<IFiscalDevice> GetFiscalDeviceAsync(string fiscalName, CancellationToken cancellationToken);
    }
}
