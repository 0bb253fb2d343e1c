/*
 * Asynchronously fetches the domestic currency label as a string, with cancellation support.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface ICurrencyService
    {
        Task<string> GetDomesticCurrencyLabel(CancellationToken cancellationToken);
    }
}
