/*
 * Declares the asynchronous contract for PaymentType records, which are addressed by a byte number
 * rather than a string. Each member returns a Task and takes a CancellationToken. Query and filter
 * overloads narrow listing and counting.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IPaymentTypeRepository : IQueryableRepository<PaymentType>
    {
        Task<PaymentType[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<PaymentType>> GetAll(PaymentTypeQuery query, CancellationToken cancellationToken);
        /// <summary>
        /// Because the key is a byte, payment type numbers range from 0 to 255.
        /// </summary>
        Task<PaymentType> GetByNumber(byte number, CancellationToken cancellationToken);
        /// <summary>
        /// GetDefault takes no key, so it reaches a payment type without its number.
        /// </summary>
        Task<PaymentType> GetDefault(CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(PaymentTypeQueryFilter filter, CancellationToken cancellationToken);
        Task<bool> ExistsByNumber(byte number, CancellationToken cancellationToken);
        Task<PaymentType> Create(PaymentType paymentType, CancellationToken cancellationToken);
        Task<PaymentType> UpdateOrCreate(PaymentType paymentType, CancellationToken cancellationToken);
        Task<PaymentType> DeleteByNumber(byte paymentTypeNumber, CancellationToken cancellationToken);
    }
}
