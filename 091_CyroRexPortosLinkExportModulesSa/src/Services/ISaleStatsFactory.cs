/*
 * Declares how sale statistics are produced: a factory builds a SaleStats object from filter
 * options, reporting progress and honoring cancellation.
 */
using CyroRex.Portos.Link.Infrastructure.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Services
{
    interface ISaleStatsFactory
    {
        Task<Models.SaleStats> GetSaleStatsAsync(ISaleStatsOptions options, IProgress<ProgressValue> progress, CancellationToken cancellationToken);
    }

    interface ISaleStatsOptions
    {
        /// <summary>
        /// Both date bounds are nullable, so either end of the range may be left unset.
        /// </summary>
        DateTime? DateFrom { get; }

        DateTime? DateTo { get; }

        IReadOnlyCollection<string> FiscalNames { get; }

        IReadOnlyCollection<mPOS.Core.Models.StockTransferType> Types { get; }
    }
}
