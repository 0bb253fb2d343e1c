/*
 * Asynchronous contract for customers: lookup by id or by card serial number, a query-based
 * listing returned as IQueryResult, and save and delete operations.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface ICustomerManager
    {
        Task<Customer> GetByIdAsync(string id, CancellationToken cancellationToken);

        Task<Customer> GetByCardSerialNumberOrNullAsync(string cardSerialNumber, CancellationToken cancellationToken);

        Task<IQueryResult<Customer>> GetAllAsync(CustomerQuery query, CancellationToken cancellationToken);

        Task<Customer> CreateOrUpdateAsync(Customer customer, CancellationToken cancellationToken);

        /// <summary>
        /// Returns the removed Customer as a Task result.
        /// </summary>
        Task<Customer> DeleteByIdAsync(string cardId, CancellationToken cancellationToken);
    }
}
