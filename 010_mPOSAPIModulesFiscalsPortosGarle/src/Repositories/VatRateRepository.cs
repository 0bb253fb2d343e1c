/*
 * Loads every VAT entry from the core repository and packs their rates, ordered by category, into
 * this module's VatRates model.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
	using VatRates = mPOS.API.Modules.Fiscals.PortosGarlelia.Models.VatRates;
    internal sealed class VatRateRepository : IVatRateRepository
    {
        private readonly CyroRex.mPOS.Core.Interfaces.Repositories.IVatRepository vats;

        #region Constructors
        public VatRateRepository(CyroRex.mPOS.Core.Interfaces.Repositories.IVatRepository vats)
        {
            this.vats = vats ?? throw new ArgumentNullException(nameof(vats));
        }
        #endregion

        public async Task<VatRates> GetAllAsync(CancellationToken cancellationToken)
        {
            // Array position follows category order, not storage order: categories C, A, B with
            // rates 5, 20, 10 give 20, 10, 5; a missing category leaves no gap, so later rates
            // move up a position.
            var rates = (await vats.GetAll(cancellationToken).ConfigureAwait(false))
                        .OrderBy(i => i.Category)
                        .Select(i => i.Rate).ToArray();

            return new VatRates(rates);
        }
    }
}
