/*
 * Asynchronous contract for payment types: filtered and active listings, lookup by number, and
 * dedicated calls for the cash and credit card types.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IPaymentTypeManager
    {
        Task<IReadOnlyList<PaymentType>> GetAllAsync(PaymentTypeQuery query, CancellationToken token);

        Task<IReadOnlyList<PaymentType>> GetAllActiveAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The key is a byte, so payment type numbers range from 0 to 255.
        /// </summary>
        Task<PaymentType> GetByNumberAsync(byte id, CancellationToken token);

        Task<PaymentType> GetCashAsync(CancellationToken token);

        Task<PaymentType> GetCreditCardAsync(CancellationToken token);
    }
}
