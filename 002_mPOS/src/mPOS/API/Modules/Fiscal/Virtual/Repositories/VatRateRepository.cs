/*
 * Forwards requests for all VAT rates from the virtual fiscal module's interface to the core VAT
 * repository and returns its array as is.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscal.Virtual.Repositories
{
    internal sealed class VatRateRepository : CyroRex.mPOS.Fiscals.Virtual.IVatRateRepository
    {
        private readonly IVatRepository vats;

        public VatRateRepository(IVatRepository vats)
        {
            // A null inner repository fails here with ArgumentNullException.
            this.vats = vats ?? throw new ArgumentNullException(nameof(vats));
        }

        public Task<Vat[]> GetAll(CancellationToken cancellationToken)
            => vats.GetAll(cancellationToken);
    }
}
