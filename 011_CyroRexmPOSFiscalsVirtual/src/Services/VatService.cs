/*
 * Reads every stored VAT rate entry and packs the rates into a VatRates object, ordered by
 * category.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal class VatService : IVatService
    {
        private readonly IVatRateRepository repository;

        public VatService(IVatRateRepository repository)
        {
            this.repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        public async Task<VatRates> GetVatRates(CancellationToken cancellationToken)
        {
            var items = await repository.GetAll(cancellationToken);

            // Array position follows category order, so the lowest category's rate comes first.
            // Missing categories leave no gap: with categories 1 and 3, index 1 holds category 3's
            // rate.
            var rates = items
                .OrderBy(i => i.Category)
                .Select(i => i.Rate)
                .ToArray();

            return new VatRates(rates);
        }
    }
}
