/*
 * Payment type storage contract keyed by a byte number, so there are at most 256 distinct keys,
 * from 0 to 255.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IPaymentTypeRepository : IQueryableRepository<PaymentType>
  {
    Task<PaymentType[]> GetAll(CancellationToken cancellationToken);
    Task<IQueryResult<PaymentType>> GetAll(
      PaymentTypeQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(PaymentTypeQueryFilter filter, CancellationToken cancellationToken);

    /// <summary>
    /// The lookup uses the byte number, not a string id.
    /// </summary>
    Task<PaymentType> GetByNumber(byte number, CancellationToken cancellationToken);
    
    /// <summary>
    /// Exception is thrown in case algorithm for finding default payment type fails
    /// </summary>
    Task<PaymentType> GetDefault(CancellationToken cancellationToken);
    /// <summary>
    /// The existence test takes the same byte key as GetByNumber.
    /// </summary>
    Task<bool> ExistsByNumber(byte number, CancellationToken cancellationToken);

    Task<PaymentType> Create(PaymentType paymentType, CancellationToken cancellationToken);
    Task<PaymentType> UpdateOrCreate(PaymentType paymentType, CancellationToken cancellationToken);

    /// <summary>
    /// Deletion also takes the byte key, here named paymentTypeNumber.
    /// </summary>
    Task<PaymentType> DeleteByNumber(byte paymentTypeNumber, CancellationToken cancellationToken);
  }
}
