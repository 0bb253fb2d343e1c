/*
 * Customer storage contract with many lookup keys: the internal id, an external id, a meta key and
 * value pair, the card serial number or the card external id. Each single-key lookup returns one
 * Customer.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface ICustomerRepository : IQueryableRepository<Customer>
  {
    Task<Customer[]> GetAll(CancellationToken cancellationToken);
    Task<IQueryResult<Customer>> GetAll(
      CustomerQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(CustomerQueryFilter filter, CancellationToken cancellationToken);

    /// <summary>
    /// Matches on one key and value pair together and returns a single Customer, not an array.
    /// </summary>
    Task<Customer> GetByMeta(string key, string value, CancellationToken cancellationToken);
    Task<Customer> GetByExternalId(string externalId, CancellationToken cancellationToken);
    Task<Customer> GetByCardSerialNumber(string cardSerialNumber, CancellationToken cancellationToken);
    Task<Customer> GetByCardExternalId(string cardExternalId, CancellationToken cancellationToken);
    Task<Customer> Get(string id, CancellationToken cancellationToken);
    /// <summary>
    /// Batch Get takes an array of ids and returns an array of customers.
    /// </summary>
    Task<Customer[]> Get(string[] ids, CancellationToken cancellationToken);
    Task<bool> Exists(string id, CancellationToken cancellationToken);

    Task<Customer> Create(Customer customer, CancellationToken cancellationToken);
    Task<Customer> UpdateOrCreate(Customer customer, CancellationToken cancellationToken);
    /// <summary>
    /// Like Get, UpdateOrCreate comes in a single form and an array form.
    /// </summary>
    Task<Customer[]> UpdateOrCreate(Customer[] customers, CancellationToken cancellationToken);

    Task<Customer> Delete(string id, CancellationToken cancellationToken);
    /// <summary>
    /// Customers can be deleted either by internal id or by external id.
    /// </summary>
    Task<Customer> DeleteByExternalId(string externalId, CancellationToken cancellationToken);
  }
}
