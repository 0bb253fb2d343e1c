/*
 * Declares user-scoped access to StockTaking records keyed by a string id. It offers a deferred
 * IQueryable, a fetched array, an IQueryResult driven by a StockTakingQuery, and plain and
 * filtered counts returned as long. It also provides Get, Create, UpdateOrCreate and Delete. Every
 * member takes the PortosPrincipal first, and every member except the IQueryable GetAll also takes
 * a CancellationToken.
 */
using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;



namespace CyroRex.mPOS.Core.Services {
    public interface IStockTakingService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.StockTaking> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.StockTaking[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.StockTaking>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockTakingQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockTakingQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Get and Delete identify a stock taking by a string id, not by name as in the stock
        /// service.
        /// </summary>
        System.Threading.Tasks.Task<StockTaking> Get(PortosPrincipal user, string stockTakingId, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTaking> Create(PortosPrincipal user, StockTaking stockTaking, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTaking> UpdateOrCreate(PortosPrincipal user, StockTaking stockTaking, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTaking> Delete(PortosPrincipal user, string stockTakingId, System.Threading.CancellationToken cancellationToken);
    }
}
