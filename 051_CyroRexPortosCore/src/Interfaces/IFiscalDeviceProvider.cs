/*
 * Resolves a fiscal device asynchronously by its fiscal name, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces
{
    public interface IFiscalDeviceProvider
    {
        Task<IFiscalDevice> GetFiscalDeviceAsync(string fiscalName, CancellationToken cancellationToken);
    }
}
