/*
 * Stores the one current daily sales report of a fiscal in a repository, keyed by the fiscal name.
 * Reads convert the stored DTO to a DailySalesReport model. Writes convert the model to a DTO and
 * back, and delete removes the record by the same name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models.DTO;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal class CurrentDailySalesReportService : ICurrentDailySalesReportService
    {
        private readonly string fiscalName;
        private readonly ICurrentDailySalesReportRepository repository;

        public CurrentDailySalesReportService(string fiscalName, ICurrentDailySalesReportRepository repository)
        {
            // An empty name is rejected as well as null, because every repository call is keyed by
            // it.
            if (string.IsNullOrEmpty(fiscalName))
            {
                throw new ArgumentNullException(nameof(fiscalName));
            }
            this.fiscalName = fiscalName;
            this.repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        public async Task<DailySalesReport> GetOrDefault(CancellationToken cancellationToken)
        {
            var dto = await repository.GetByFiscalName(fiscalName, cancellationToken);

            // A missing record yields null rather than an exception.
            return (dto != null) ? DailySalesReport.Create(dto) : null;
        }

        public async Task<DailySalesReport> UpdateOrCreate(DailySalesReport dsr, CancellationToken cancellationToken)
        {
            var dto = DailySalesReportDto.Create(dsr);
            dto = await repository.UpdateOrCreate(fiscalName, dto, cancellationToken);

            // The result is built from the DTO the repository returns, not from the one passed in.
            return DailySalesReport.Create(dto);
        }

        public Task Delete(CancellationToken cancellationToken)
        {
            return repository.DeleteByFiscalName(fiscalName, cancellationToken);
        }
    }
}
