/*
 * Loads stock takings matching a filter in pages of pageSize. It reports LoadProgressContext
 * counts through progress and returns a read-only list.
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
    public interface IStockTakingService
    {
        Task<IReadOnlyList<StockTaking>> GetAllAsync(StockTakingQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken);
    }
}
