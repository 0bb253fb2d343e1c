/*
 * Declares a cancellable asynchronous lookup of the domestic Currency.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal interface ICurrencyRepository
    {
        Task<Currency> GetDomestic(CancellationToken cancellationToken);
    }
}
