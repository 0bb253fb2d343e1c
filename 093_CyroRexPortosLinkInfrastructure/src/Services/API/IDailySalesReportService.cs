/*
 * Loads daily sales reports as arrays. It returns the current ones for active fiscals, all
 * reports, or reports filtered by an optional start date and a fiscal name.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface IDailySalesReportService
    {
        Task<DailySalesReport[]> GetCurrentForActiveFiscals(CancellationToken cancellationToken);

        Task<DailySalesReport[]> GetAll(CancellationToken cancellationToken);

        Task<DailySalesReport[]> GetAll(DateTime? dsrsFrom, string fiscalName, CancellationToken cancellationToken);
    }
}
