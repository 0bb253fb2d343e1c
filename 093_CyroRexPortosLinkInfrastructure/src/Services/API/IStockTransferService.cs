/*
 * Stock transfer queries, either in one call returning an array or loaded in pages with progress
 * reporting.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.Link.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface IStockTransferService
    {
        Task<StockTransfer[]> GetAll(StockTransferQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Paged form: items arrive in batches of pageSize, and progress receives the loaded and
        /// total counts.
        /// </summary>
        Task<IReadOnlyList<StockTransfer>> GetAllAsync(StockTransferQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken);
    }
}
