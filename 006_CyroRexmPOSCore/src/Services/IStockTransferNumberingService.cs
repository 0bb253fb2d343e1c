/*
 * Declares user-scoped access to StockTransferNumbering records. It offers a deferred IQueryable,
 * a fetched array, an IQueryResult driven by a StockTransferNumberingQuery, and plain and filtered
 * counts returned as long. It also provides lookup, create, upsert and delete. Every member takes
 * the PortosPrincipal first.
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
    public interface IStockTransferNumberingService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.StockTransferNumbering> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.StockTransferNumbering[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.StockTransferNumbering>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockTransferNumberingQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, StockTransferNumberingQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Get is overloaded. This form takes a string id, and the next takes a StockTransferType,
        /// so a numbering can also be fetched by the transfer type it serves. Delete accepts only
        /// the string id.
        /// </summary>
        System.Threading.Tasks.Task<StockTransferNumbering> Get(PortosPrincipal user, string id, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTransferNumbering> Get(PortosPrincipal user, StockTransferType type, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTransferNumbering> Create(PortosPrincipal user, StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTransferNumbering> UpdateOrCreate(PortosPrincipal user, StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<StockTransferNumbering> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken);
    }
}
