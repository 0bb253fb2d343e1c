/*
 * Declares an asynchronous fetch of all VAT rates as one VatRates value. The alias binds VatRates
 * to the Models type.
 */
using System.Threading;
using System.Threading.Tasks;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
	using VatRates = mPOS.API.Modules.Fiscals.PortosGarlelia.Models.VatRates;
    internal interface IVatRateRepository
    {
        Task<VatRates> GetAllAsync(CancellationToken cancellationToken);
    }
}
