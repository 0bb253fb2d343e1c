/*
 * Supplies the DKP values of active fiscal records for licensing and raises Changed whenever the
 * fiscal repository reports a data store change.
 */
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence.Services
{
    public sealed class LicencableFiscalsProvider : ILicencableFiscalsProvider
    {
        private readonly IFiscalRepository fiscalRepository;

        public event EventHandler Changed;

        public LicencableFiscalsProvider(IFiscalRepository fiscalRepository)
        {
            this.fiscalRepository = fiscalRepository ?? throw new ArgumentNullException(nameof(fiscalRepository));

            this.fiscalRepository.DataStoreChanged += this.FiscalRepository_DataStoreChanged;
        }

        public async Task<String[]> GetAllDKPsAsync(CancellationToken cancellationToken)
        {
            var fiscals = await this.fiscalRepository.GetAll(cancellationToken);

            // Sorting before Distinct still gives a sorted result, because Distinct keeps the
            // first of each value in order.
            var activeFiscalsDkps = fiscals
                .Where(f => f.IsActive)
                .Select(f => f.DKP)
                .OrderBy(dkp => dkp)
                .Distinct();

            return activeFiscalsDkps.ToArray();
        }

        private void RaiseChanged()
        {
            this.Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards every repository change without checking what changed.
        /// </summary>
        private void FiscalRepository_DataStoreChanged(object sender, CyroRex.Data.Storage.DataStoreChangedEventArgs e)
        {
            this.RaiseChanged();
        }
    }
}
