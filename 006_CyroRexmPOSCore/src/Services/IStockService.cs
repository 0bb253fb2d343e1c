using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using AutoMapper;

namespace CyroRex.mPOS.Core.Services {
    /// <summary>
    /// Declares user-scoped access to Stock records keyed by a string name. It offers a deferred
    /// IQueryable, a fetched array, an IQueryResult driven by a StockQuery, and plain and filtered
    /// counts returned as long. It also provides lookup, create, upsert and delete by name. Every
    /// member takes the PortosPrincipal first, and every member except the IQueryable GetAll also
    /// takes a CancellationToken.
    /// </summary>
    public interface IStockService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.Stock> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Stock[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.Stock>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// A stock is found and deleted by its string name. Create and UpdateOrCreate take the
        /// whole Stock.
        /// </summary>
        System.Threading.Tasks.Task<Stock> GetByName(PortosPrincipal user, string stockName, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Stock> Create(PortosPrincipal user, Stock stock, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Stock> UpdateOrCreate(PortosPrincipal user, Stock stock, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<Stock> DeleteByName(PortosPrincipal user, string stockName, System.Threading.CancellationToken cancellationToken);
    }
}
