/*
 * Declares asynchronous storage for stock takings over IQueryableRepository<StockTaking>,
 * addressed by string id rather than by name. It covers listing and counting, whole or through
 * StockTakingQuery and StockTakingQueryFilter, plus get, exists, create, update-or-create and
 * delete by id.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IStockTakingRepository : IQueryableRepository<StockTaking>
    {
        new Task<StockTaking[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<StockTaking>> GetAll(StockTakingQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(StockTakingQueryFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// The signature returns a non-nullable StockTaking, unlike ITicketRepository.Get and
        /// IUserRepository.Get.
        /// </summary>
        Task<StockTaking> Get(string id, CancellationToken cancellationToken);
        Task<bool> Exists(string id, CancellationToken cancellationToken);

        new Task<StockTaking> Create(StockTaking stockTaking, CancellationToken cancellationToken);

        Task<StockTaking> UpdateOrCreate(StockTaking stockTaking, CancellationToken cancellationToken);
        Task<StockTaking> Delete(string id, CancellationToken cancellationToken);
    }
}
