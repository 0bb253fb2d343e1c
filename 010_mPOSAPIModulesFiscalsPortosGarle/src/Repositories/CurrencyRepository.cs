/*
 * Adapts the core currency repository to this module's own currency interface, passing the
 * domestic-currency lookup and its cancellation token straight through and returning the core
 * result unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal sealed class CurrencyRepository : ICurrencyRepository
    {
        private readonly CyroRex.mPOS.Core.Interfaces.Repositories.ICurrencyRepository currencies;

        #region Constructors
        public CurrencyRepository(CyroRex.mPOS.Core.Interfaces.Repositories.ICurrencyRepository currencies)
        {
            // A missing core repository fails here, when the object is built, instead of on the
            // first lookup.
            this.currencies = currencies ?? throw new ArgumentNullException(nameof(currencies));
        }
        #endregion

        public Task<Currency> GetDomestic(CancellationToken cancellationToken)
        {
            return this.currencies.GetDomestic(cancellationToken);
        }
    }
}
