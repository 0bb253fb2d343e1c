/*
 * Declares user-scoped access to StockTransfer records keyed by a string id. It offers a deferred
 * IQueryable, a fetched array, an IQueryResult driven by a StockTransferQuery, and plain and
 * filtered counts returned as long. It also provides Get, Create, UpdateOrCreate and Delete. Every
 * member takes the PortosPrincipal first, and every member except the IQueryable GetAll also takes
 * a CancellationToken.
 */
using AutoMapper;
using CyroRex.Collections;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    public interface IStockTransferService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.StockTransfer> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.StockTransfer[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.StockTransfer>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockTransferQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockTransferQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Get and Delete take the transfer's string id, while Create and UpdateOrCreate take the
        /// whole StockTransfer.
        /// </summary>
        System.Threading.Tasks.Task<StockTransfer> Get(PortosPrincipal user, string stockTransferId, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTransfer> Create(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTransfer> UpdateOrCreate(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTransfer> Delete(PortosPrincipal user, string stockTransferId, CancellationToken cancellationToken);
    }
}
