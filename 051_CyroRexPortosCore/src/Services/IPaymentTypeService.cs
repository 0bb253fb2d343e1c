/*
 * Defines payment type storage in which each call takes the acting PortosPrincipal and each
 * payment type is addressed by a byte number. Reads come as a composable IQueryable, a loaded
 * array or a PaymentTypeQuery result; Count returns long, optionally filtered.
 */
using CyroRex.Portos.Core.Models;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Math;

namespace CyroRex.Portos.Core.Services
{
    public interface IPaymentTypeService
    {
		IQueryable<PaymentType> GetAll(PortosPrincipal user);

        Task<PaymentType[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<IQueryResult<PaymentType>> GetAll(PortosPrincipal user, PaymentTypeQuery query, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, PaymentTypeQueryFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// The key is a byte, so numbers are limited to 0 through 255; DeleteByNumber uses the same
        /// key.
        /// </summary>
        Task<PaymentType> GetByNumber(PortosPrincipal user, byte paymentTypeNumber, CancellationToken cancellationToken);

        Task<PaymentType> Create(PortosPrincipal user, PaymentType paymentType, CancellationToken cancellationToken);

        Task<PaymentType> UpdateOrCreate(PortosPrincipal user, PaymentType paymentType, CancellationToken cancellationToken);

        Task<PaymentType> DeleteByNumber(PortosPrincipal user, byte paymentTypeNumber, CancellationToken cancellationToken);
    }
}
