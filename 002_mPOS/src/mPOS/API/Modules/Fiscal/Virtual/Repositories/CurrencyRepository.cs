/*
 * Adapts the core currency repository to the virtual fiscal module's currency interface, passing
 * the domestic-currency lookup and its cancellation token straight through.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscal.Virtual.Repositories
{
    internal sealed class CurrencyRepository : CyroRex.mPOS.Fiscals.Virtual.ICurrencyRepository
    {
        private readonly ICurrencyRepository currencies;

        public CurrencyRepository(ICurrencyRepository currencies)
        {
            // A null inner repository is rejected here rather than on the first lookup.
            this.currencies = currencies ?? throw new ArgumentNullException(nameof(currencies));
        }

        public Task<Currency> GetDomestic(CancellationToken cancellationToken)
            => this.currencies.GetDomestic(cancellationToken);
    }
}
