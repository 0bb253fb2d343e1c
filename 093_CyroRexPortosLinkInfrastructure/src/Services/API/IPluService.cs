/*
 * PLU lookup: fetch one PLU by its PluId, all of them, all for a named stock, or a filtered set
 * loaded in pages.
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
    public interface IPluService
    {
        Task<Plu> GetByPluId(PluId pluId, CancellationToken cancellationToken);

        Task<Plu[]> GetAll(CancellationToken cancellationToken);

        Task<Plu[]> GetAll(string stockName, CancellationToken cancellationToken);

        /// <summary>
        /// Paged variant: pageSize sets the batch size, and progress receives LoadProgressContext
        /// counts of loaded versus total items.
        /// </summary>
        Task<IReadOnlyList<Plu>> GetAllAsync(PluQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken);
    }
}
