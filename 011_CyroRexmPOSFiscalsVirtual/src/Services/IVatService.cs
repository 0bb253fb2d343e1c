/*
 * Declares an asynchronous, cancellable fetch of the VAT rates as a single VatRates model.
 */
using CyroRex.mPOS.Fiscals.Virtual.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal interface IVatService
    {
        Task<VatRates> GetVatRates(CancellationToken cancellationToken);
    }
}
