/*
 * Declares the asynchronous data-access contract for Customer records, which are addressed by a
 * card id string. Every member returns a Task and takes a CancellationToken, so callers await each
 * call and can cancel it. GetAll and Count each come in two forms: one over all customers, and one
 * narrowed by a CustomerQuery or CustomerQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface ICustomerRepository : IQueryableRepository<Customer>
    {
        Task<Customer[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<Customer>> GetAll(CustomerQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(CustomerQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Lookup, existence check and delete are all keyed by the same card id string.
        /// </summary>
        Task<Customer> GetByCardId(string cardId, CancellationToken cancellationToken);
        Task<bool> ExistsByCardId(string cardId, CancellationToken cancellationToken);
        Task<Customer> Create(Customer customer, CancellationToken cancellationToken);
        Task<Customer> UpdateOrCreate(Customer customer, CancellationToken cancellationToken);
        Task<Customer> DeleteByCardId(string cardId, CancellationToken cancellationToken);
    }
}
